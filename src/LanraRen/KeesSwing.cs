/*
 * Pairs a price with a bar number and holds a flag that starts false.
 */
#region Using declarations
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
#endregion

namespace LanraRen
{
    class KeesSwing
    {
        public int barnumber;
        public double price;
        public bool KeeSwing;
        /// <summary>
        /// The price comes first in the arguments and the bar number second.
        /// </summary>
        public KeesSwing(double Price, int BarNumber)
        {
            barnumber = BarNumber;
            price = Price;
            KeeSwing = false;
        }

    }
}

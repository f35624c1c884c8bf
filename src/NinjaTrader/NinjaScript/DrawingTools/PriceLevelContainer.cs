/*
 * A drawing-tool base class keeps an editable list of price levels, copies them as fresh clones
 * into another script's same-named list during CopyTo, and points each level's stroke at the
 * tool's current render target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using NinjaTrader.Gui;

namespace NinjaTrader.NinjaScript.DrawingTools
{
	public abstract class PriceLevelContainer : DrawingTool
	{
		[PropertyEditor("NinjaTrader.Gui.Tools.CollectionEditor")]
		[Display(ResourceType = typeof(NinjaTrader.Custom.Resource), Name = "NinjaScriptDrawingToolsPriceLevels", Prompt = "NinjaScriptDrawingToolsPriceLevelsPrompt", GroupName = "NinjaScriptLines", Order = 99)]
		[SkipOnCopyTo(true)]
		public List<PriceLevel> PriceLevels { get; set; }

		public override void CopyTo(NinjaTrader.NinjaScript.NinjaScript ninjaScript)
		{
			base.CopyTo(ninjaScript);

			// Handle property clone for PriceLevels collection
			Type type = ninjaScript.GetType();
			// Looking the property up by name lets any script type with a PriceLevels list receive
			// the clones; otherwise only base state is copied.
			PropertyInfo propertyInfo = type.GetProperty(nameof(PriceLevels));
			if (propertyInfo == null)
				return;

			IList list = propertyInfo.GetValue(ninjaScript) as IList;
			if (list == null)
				return;

			// Clear list out
			list.Clear();

			// The target list is cleared first, so it ends up holding only clones of this tool's
			// levels.
			foreach (PriceLevel priceLevel in PriceLevels)
			{
				// A level that throws while cloning is dropped and the loop goes on with the rest.
				try
				{
					object clone = priceLevel.Clone();
					if (clone == null)
						continue;

					IStrokeProvider strokeProvider = clone as IStrokeProvider;
					if (strokeProvider != null)
					{
						// The clone gets its own Stroke object filled from the old stroke's
						// values.
						Stroke stroke = strokeProvider.Stroke;
						strokeProvider.Stroke = new Stroke();
						stroke.CopyTo(strokeProvider.Stroke);
					}

					list.Add(clone);
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Protected constructor to prevent instantiation
		/// </summary>
		protected PriceLevelContainer()
		{
			PriceLevels = new List<PriceLevel>();
		}

		/// <summary>
		/// Sets the price level stroke RenderTarget
		/// </summary>
		public void SetAllPriceLevelsRenderTarget()
		{
			if (PriceLevels == null)
				return;

			// Levels whose Stroke is null are skipped.
			IEnumerable<PriceLevel> priceLevels = PriceLevels.Where(pl => pl.Stroke != null);
			foreach (PriceLevel priceLevel in priceLevels)
				priceLevel.Stroke.RenderTarget = RenderTarget;
		}
	}
}

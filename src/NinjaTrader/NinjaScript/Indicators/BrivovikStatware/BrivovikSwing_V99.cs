/*
 * Draws zigzag swing lines and price labels on the price panel from swing points reported by a
 * separate engine. On each update, OnBarUpdate passes the current bar's prices to the engine and
 * asks whether the swings changed. If they did, it may remove the newest line and label pair, then
 * draws one, two or three segments picked by the engine's peak code. Segment ends come from the
 * engine's StartBar, EndBar, Start2Bar and Start3Bar, which serve as bars-ago offsets into High
 * and Low. Every drawn object is tagged from a running counter, and that counter is how the
 * previous segment is found for removal.
 */
#region Using declarations
using System;
using System.ComponentModel;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Linq;
#endregion

namespace FennoVik
{
	/// <summary>
	/// Holds one bar's prices and bar number plus per-bar swing flags. The constructor fills only
	/// the prices and barNum, so RF, peakCode and the three flags start at 0 or false.
	/// </summary>
	internal class PriceBar
	{
		public float	Open;
		public float	High;
		public float	Low;
		public float	Close;
		public int		barNum;
		public int		RF;
		public int		peakCode;
		public bool		HighPeak;
		public bool		LowPeak;
		public bool		HighFirst;
		
		public PriceBar(float Open, float High, float Low, float Close, int barNum)
		{
			this.Open = Open;
			this.High = High;
			this.Low = Low;
			this.Close = Close;
			this.barNum = barNum;
		}
	}	
}

namespace NinjaTrader.NinjaScript.Indicators.BrivovikStatware
{
	public class BrivovikSwing_V99 : Indicator
	{
		/// <summary>
		/// Peak codes reported by the swing engine. The magnitude gives how many segments are
		/// redrawn. For ±1 and ±2 the sign gives the direction of the last segment; ±3 join two
		/// bars that each hold a high and a low, in the order the engine marks them (3 high first,
		/// -3 low first), so their last segment runs the other way.
		/// </summary>
		private const int		DCODE_LOW		= 1;
		private const int		DCODE_HIGH		= -1;
		private const int		DCODE_LOW2		= 2;
		private const int		DCODE_HIGH2		= -2;
		private const int		DCODE_HIGH3		= 3;
		private const int		DCODE_LOW3		= -3;
		/// <summary>
		/// Divisor for label spacing: a label sits barSize/5 away from its price, for example 1.2
		/// points when barSize is 6.
		/// </summary>
		private const double	textFiller		= 5d;
		
		private float	DLLid;
		private bool	hPeak;
		private float	startBar;
		private float	endBar;
		private float	start2Bar;
		private float	startP;
		private float	start2P;
		private bool	delLast;
		private bool	del2ndLast;
		private int		Idate;
		private int		delTag;
		private bool	drawNew;
		private bool	needReCall;
		private bool	newBar;
		/// <summary>
		/// Running tag counter. Each segment and its label share the suffix, as "line"+n and
		/// "text"+n. The counter only grows, so tags don't repeat within a run, and the newest pair
		/// on the chart is always the value before the next increment.
		/// </summary>
		private int		lineTag;
		private bool	init;
		/// <summary>
		/// Swing engine that is fed every bar. Once created, it keeps the MinSize and
		/// ConsiderInsides it was built with.
		/// </summary>
		private FennoVik.KSW mKSW;
		private SimpleFont textFont;
		
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description				= @"Brivovik Swing Indicator v9.9.1";
				Name					= "BrivovikSwing";
				// On live data, OnBarUpdate runs on every price change of the forming bar, not
				// only when a bar closes, so the engine may be fed the same CurrentBar several
				// times.
				Calculate				= Calculate.OnPriceChange;
				IsOverlay				= true;
				DisplayInDataBox		= true;
				DrawOnPricePanel		= true;
				DrawHorizontalGridLines	= true;
				DrawVerticalGridLines	= true;
				PaintPriceMarkers		= true;
				ScaleJustification		= NinjaTrader.Gui.Chart.ScaleJustification.Right;
				IsSuspendedWhileInactive = true;
				// The plot's stroke brush is read in OnBarUpdate as the colour of every swing
				// line, so changing the plot colour in the settings changes the lines.
				AddPlot(new Stroke(Brushes.White,2), PlotStyle.Line, "Line");
			}
			else if (State == State.Configure)
			{
				// Built here, after the user's parameters are applied. Later changes to MinSize or
				// ConsiderInsides reach the engine only when the indicator is configured again.
				mKSW = new FennoVik.KSW(MinSize, ConsiderInsides); 
				// The label font is built here, so it takes the TextSize the user set.
				textFont = new SimpleFont("Arial",textSize);
 				VendorLicense("BrivovikAndCompany", "BrivovikSwing", "www.vendor.example", "support@vendor.example", null);
			}
		}
		
		protected override void OnBarUpdate()
		{
			if (!init)
			{
				init=true;
			}
			// Range used only to space labels: the highest of High[0], High[1] and Close[2] minus
			// the lowest of Low[0], Low[1] and Close[2]. Example: highs 105 and 103, lows 100 and
			// 99 and Close[2] 101 give 105 − 99 = 6. Before CurrentBar reaches 3 it stays 0, so
			// labels sit right on the price.
			double barSize = 0;
			if (CurrentBars[0] >= 3) 
			{
				barSize = Math.Max( High[0], 
								    Math.Max(High[1],Close[2]) ) 
						- Math.Min(  Low[0], 
								    Math.Min( Low[1],Close[2]) );			
			}
			hPeak = false;
			startBar		= 0;
			endBar			= 0;
			start2Bar		= 0;
			startP   		= 0;
			start2P			= 0;
			delLast			= false;
			del2ndLast		= false;
			Idate			= 0;
			delTag 			= 0;
			drawNew			= false;
			needReCall		= false;
			newBar			= false;
			Idate = int.Parse(Time[0].ToString("yyyyMMdd"));
			// The bar must be loaded before runBrivovikSwing is asked about it; the same
			// CurrentBar is passed to both.
			mKSW.loadData((float) Open[0],(float) High[0],(float) Low[0],(float) Close[0], CurrentBar);
			// On true, peakCode, DeleteLast and the bar offsets are read from the engine in this
			// same update. On false, nothing is drawn or removed.
			if(mKSW.runBrivovikSwing(CurrentBar))
			{	
				// The counter moves before any drawing, so lineTag now names the first new segment
				// and lineTag-1 the newest segment already on the chart.
				lineTag++;
				if (mKSW.DeleteLast)
				{
					// Removes one pair only, the line and label carrying the previous tag.
					delTag = lineTag-1;
					RemoveDrawObject("line"+delTag.ToString());	
					RemoveDrawObject("text"+delTag.ToString());	
				}				
				// Label settings shared by every case: transparent outline and background, centred
				// text, auto-scaling on, and no pixel offset because the gap comes from barSize.
				var textBoxBrush					= Brushes.Transparent;
				SimpleFont simpleFont				= textFont;
				TextAlignment alignment				= TextAlignment.Center;
				bool	autoScale					= true;
				int		highPixelOffset				= 0;
				int		lowPixelOffset				= 0;
				// One segment from the low at StartBar to the high at EndBar, labelled above that
				// high. A peakCode outside the six constants draws nothing, but the counter has
				// still moved and any DeleteLast removal has already happened.
				if(mKSW.peakCode == DCODE_LOW)
				{
					int x1 = mKSW.StartBar;
					int x2 = mKSW.EndBar;
					float y1 = (float) Low[mKSW.StartBar];
					float y2 = (float) High[mKSW.EndBar];
					if (LineOn)
					{
						Draw.Line(this, "line"+lineTag.ToString(), x1, y1,x2, y2, ((Stroke)Plots[0]).Pen.Brush);
					}
					if (TextOn)
					{
						string tag1 = "text"+lineTag.ToString();
						// The default double ToString follows the current culture and does no
						// rounding to tick size.
						string txtPrice1 = High[x2].ToString();
						int barOn = mKSW.EndBar;
						double labelPrice = High[x2] + barSize/textFiller  ;
						// The trailing 10 is the area opacity; the area brush is transparent here.
						Draw.Text(this, tag1,autoScale,txtPrice1 ,barOn,labelPrice,highPixelOffset,textColor,simpleFont,alignment,textBoxBrush,textBoxBrush,10);								
						}
				}
				else if(mKSW.peakCode == DCODE_HIGH)
				{
					int x1 = mKSW.StartBar;
					int x2 = mKSW.EndBar;
					float y1 = (float) High[mKSW.StartBar];
					float y2 = (float) Low[mKSW.EndBar];
					if (LineOn)
					{
						Draw.Line(this, "line"+lineTag.ToString(), x1, y1,x2, y2, ((Stroke)Plots[0]).Pen.Brush);
					}
					if (TextOn)
					{
						string tag1 = "text"+lineTag.ToString();
						string txtPrice1 = Low[x2].ToString();
						int barOn = mKSW.EndBar;
						double labelPrice = Low[x2] - barSize/textFiller  ;
						Draw.Text(this, tag1,autoScale,txtPrice1 ,barOn,labelPrice,lowPixelOffset,textColor,simpleFont,alignment,textBoxBrush,textBoxBrush,10);								
						}
				}
				else if(mKSW.peakCode == DCODE_HIGH2)
				{
					int x1 = mKSW.Start2Bar;
					int x2 = mKSW.StartBar;
					float y1 = (float) Low[mKSW.Start2Bar];
					float y2 = (float) High[mKSW.StartBar];
					if (LineOn)
					{
						Draw.Line(this, "line"+lineTag.ToString(), x1, y1,x2, y2, ((Stroke)Plots[0]).Pen.Brush);
					}
					if (TextOn)
					{
						string tag1 = "text"+lineTag.ToString();
						string txtPrice1 = High[x2].ToString();
						int barOn = mKSW.StartBar;
						double labelPrice = High[x2] + barSize/textFiller  ;
						Draw.Text(this, tag1,autoScale,txtPrice1 ,barOn,labelPrice,highPixelOffset,textColor,simpleFont,alignment,textBoxBrush,textBoxBrush,10);								
						}
					x1 = mKSW.StartBar;
					x2 = mKSW.EndBar;
					y1 = (float) High[mKSW.StartBar];
					y2 = (float) Low[mKSW.EndBar];
					// The second segment gets the next tag, so lineTag rises by two in this update
					// and the newest tag is this second segment.
					lineTag++;
					if (LineOn)
					{
						Draw.Line(this, "line"+lineTag.ToString(), x1, y1,x2, y2, ((Stroke)Plots[0]).Pen.Brush);
					}
					if (TextOn)
					{
						string tag1 = "text"+lineTag.ToString();
						string txtPrice1 = Low[x2].ToString();
						int barOn = mKSW.EndBar;
						double labelPrice = Low[x2] - barSize/textFiller  ;
						Draw.Text(this, tag1,autoScale,txtPrice1 ,barOn,labelPrice,lowPixelOffset,textColor,simpleFont,alignment,textBoxBrush,textBoxBrush,10);								
					}
				}
				else if(mKSW.peakCode == DCODE_LOW2)
				{
					int x1 = mKSW.Start2Bar;
					int x2 = mKSW.StartBar;
					float y1 = (float) High[mKSW.Start2Bar];
					float y2 = (float) Low[mKSW.StartBar];
					if (LineOn)
					{
						Draw.Line(this, "line"+lineTag.ToString(), x1, y1,x2, y2, ((Stroke)Plots[0]).Pen.Brush);
					}
					if (TextOn)
					{
						string tag1 = "text"+lineTag.ToString();
						string txtPrice1 = Low[x2].ToString();
						int barOn = mKSW.StartBar;
						double labelPrice = Low[x2] - barSize/textFiller  ;
						Draw.Text(this, tag1,autoScale,txtPrice1 ,barOn,labelPrice,lowPixelOffset,textColor,simpleFont,alignment,textBoxBrush,textBoxBrush,10);								
						}
					x1 = mKSW.StartBar;
					x2 = mKSW.EndBar;
					y1 = (float) Low[mKSW.StartBar];
					y2 = (float) High[mKSW.EndBar];
					lineTag++;
					if (LineOn)
					{
						Draw.Line(this, "line"+lineTag.ToString(), x1, y1,x2, y2, ((Stroke)Plots[0]).Pen.Brush);
					}
					if (TextOn)
					{
						string tag1 = "text"+lineTag.ToString();
						string txtPrice1 = High[x2].ToString();
						int barOn = mKSW.EndBar;
						double labelPrice = High[x2] + barSize/textFiller  ;
						Draw.Text(this, tag1,autoScale,txtPrice1 ,barOn,labelPrice,highPixelOffset,textColor,simpleFont,alignment,textBoxBrush,textBoxBrush,10);								
					}
				}
				else if(mKSW.peakCode == DCODE_HIGH3)
				{
					int x1 = mKSW.Start3Bar;
					int x2 = mKSW.Start2Bar;
					float y1 = (float) High[mKSW.Start3Bar];
					float y2 = (float) Low[mKSW.Start2Bar];
					if (LineOn)
					{
						Draw.Line(this, "line"+lineTag.ToString(), x1, y1,x2, y2, ((Stroke)Plots[0]).Pen.Brush);
					}
					if (TextOn)
					{
						string tag1 = "text"+lineTag.ToString();
						string txtPrice1 = Low[x2].ToString();
						int barOn = mKSW.Start2Bar;
						double labelPrice = Low[x2] - barSize/textFiller  ;
						Draw.Text(this, tag1,autoScale,txtPrice1 ,barOn,labelPrice,lowPixelOffset,textColor,simpleFont,alignment,textBoxBrush,textBoxBrush,10);								
						}
					x1 = mKSW.Start2Bar;
					x2 = mKSW.StartBar;
					y1 = (float) Low[mKSW.Start2Bar];
					y2 = (float) High[mKSW.StartBar];
					lineTag++;
					if (LineOn)
					{
						Draw.Line(this, "line"+lineTag.ToString(), x1, y1,x2, y2, ((Stroke)Plots[0]).Pen.Brush);
					}
					if (TextOn)
					{
						string tag1 = "text"+lineTag.ToString();
						string txtPrice1 = High[x2].ToString();
						int barOn = mKSW.StartBar;
						double labelPrice = High[x2] + barSize/textFiller  ;
						Draw.Text(this, tag1,autoScale,txtPrice1 ,barOn,labelPrice,highPixelOffset,textColor,simpleFont,alignment,textBoxBrush,textBoxBrush,10);								
					}
					x1 = mKSW.StartBar;
					x2 = mKSW.EndBar;
					y1 = (float) High[mKSW.StartBar];
					y2 = (float) Low[mKSW.EndBar];
					// Third tag of this case: lineTag has risen by three since the update began.
					lineTag++;
					if (LineOn)
					{
						Draw.Line(this, "line"+lineTag.ToString(), x1, y1,x2, y2, ((Stroke)Plots[0]).Pen.Brush);
					}
					if (TextOn)
					{
						string tag1 = "text"+lineTag.ToString();
						string txtPrice1 = Low[x2].ToString();
						int barOn = mKSW.EndBar;
						double labelPrice = Low[x2] - barSize/textFiller  ;
						Draw.Text(this, tag1,autoScale,txtPrice1 ,barOn,labelPrice,lowPixelOffset,textColor,simpleFont,alignment,textBoxBrush,textBoxBrush,10);								
					}
				}
				else if(mKSW.peakCode == DCODE_LOW3)
				{
					int x1 = mKSW.Start3Bar;
					int x2 = mKSW.Start2Bar;
					float y1 = (float) Low[mKSW.Start3Bar];
					float y2 = (float) High[mKSW.Start2Bar];
					if (LineOn)
					{
						Draw.Line(this, "line"+lineTag.ToString(), x1, y1,x2, y2, ((Stroke)Plots[0]).Pen.Brush);
					}
					if (TextOn)
					{
						string tag1 = "text"+lineTag.ToString();
						string txtPrice1 = High[x2].ToString();
						int barOn = mKSW.Start2Bar;
						double labelPrice = High[x2] + barSize/textFiller  ;
						Draw.Text(this, tag1,autoScale,txtPrice1 ,barOn,labelPrice,highPixelOffset,textColor,simpleFont,alignment,textBoxBrush,textBoxBrush,10);								
						}
					x1 = mKSW.Start2Bar;
					x2 = mKSW.StartBar;
					y1 = (float) High[mKSW.Start2Bar];
					y2 = (float) Low[mKSW.StartBar];
					lineTag++;
					if (LineOn)
					{
						Draw.Line(this, "line"+lineTag.ToString(), x1, y1,x2, y2, ((Stroke)Plots[0]).Pen.Brush);
					}
					if (TextOn)
					{
						string tag1 = "text"+lineTag.ToString();
						string txtPrice1 = Low[x2].ToString();
						int barOn = mKSW.StartBar;
						double labelPrice = Low[x2] - barSize/textFiller  ;
						Draw.Text(this, tag1,autoScale,txtPrice1 ,barOn,labelPrice,lowPixelOffset,textColor,simpleFont,alignment,textBoxBrush,textBoxBrush,10);								
						}
					x1 = mKSW.StartBar;
					x2 = mKSW.EndBar;
					y1 = (float) Low[mKSW.StartBar];
					y2 = (float) High[mKSW.EndBar];
					lineTag++;
					if (LineOn)
					{
						Draw.Line(this, "line"+lineTag.ToString(), x1, y1,x2, y2, ((Stroke)Plots[0]).Pen.Brush);
					}
					if (TextOn)
					{
						string tag1 = "text"+lineTag.ToString();
						string txtPrice1 = High[x2].ToString();
						int barOn = mKSW.EndBar;
						double labelPrice = High[x2] + barSize/textFiller  ;
						Draw.Text(this, tag1,autoScale,txtPrice1 ,barOn,labelPrice,highPixelOffset,textColor,simpleFont,alignment,textBoxBrush,textBoxBrush,10);								
					}
				}
			}
		}
		#region Properties

		/// <summary>
		/// Exposes the single plot's series to other scripts. It is hidden from the property grid
		/// and not serialized.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public Series<double> Pivot
		{
			get { return Values[0]; }
		}
	
		/// <summary>
		/// Marked as a NinjaScript property, so it is part of the generated method signature and
		/// cache key.
		/// </summary>
		[NinjaScriptProperty]
		[Category("Parameters")]
		[Description("The Pivot Size")]
		public int MinSize				{ get { return minSize; }
										  // Clamped to at least 1, so 0 or −5 becomes 1.
										  set { minSize	= Math.Max(1, value); }
										}
			
		[NinjaScriptProperty]
		[Description("ConsiderInsides")]
		[Category("Parameters")]
		public bool ConsiderInsides
		{ get	{ return considerInsides; }
		  set	{ considerInsides	= value; }
		}
		
		[Description("Toggle Text Display")]
		[Category("Text")]
		public bool TextOn
		{ get	{ return textOn; }
		  set	{ textOn		= value; }
		}
		
		[Category("Text")]
		[Description("Change Text Size")]
		public int TextSize
		{
			get 		{ return	textSize;				}
			set 		{	textSize = value;					}
		}
		
		/// <summary>
		/// The brush is kept out of XML and saved through TextColorSerialize as a string.
		/// </summary>
		[Description("Change Text Color")]
		[Category("Text")]
		[XmlIgnore()]
		public System.Windows.Media.Brush TextColor
		{
			get	{ return textColor;	 }
			set { textColor	= value; }
		}
		
		/// <summary>
		/// Hidden string form of TextColor, converted both ways so the colour survives saving and
		/// loading.
		/// </summary>
		[Browsable(false)]
		public string TextColorSerialize
		{
			get { return NinjaTrader.Gui.Serialize.BrushToString(textColor); }
			set { textColor = NinjaTrader.Gui.Serialize.StringToBrush(value); }
		}

		/// <summary>
		/// LineOn and the text settings lack NinjaScriptProperty, so they stay out of the generated
		/// signature and cache key.
		/// </summary>
		[Description("Toggle Line Display")]
		[Category("Parameters")]
		public bool LineOn
		{ get	{ return lineOn; }
		  set	{ lineOn		= value; }
		}
			
		/// <summary>
		/// Backing defaults. minSize starts at 2 without passing through the clamp, which runs only
		/// in the setter.
		/// </summary>
		private int minSize					= 2;
		private bool lineOn					= true;
		private bool considerInsides			= true;
		private string uid					= " ";
		private bool textOn			= true;
		private Brush textColor	= Brushes.White;
		private int textSize		= 12 ;
		#endregion
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		/// <summary>
		/// Instances created through the generated methods. An entry is reused only when MinSize,
		/// ConsiderInsides and input all match, so calls that differ only in LineOn or text
		/// settings share one instance.
		/// </summary>
		private BrivovikStatware.BrivovikSwing_V99[] cacheBrivovikSwing_V99;
		public BrivovikStatware.BrivovikSwing_V99 BrivovikSwing_V99(int minSize, bool considerInsides)
		{
			// Uses the host script's Input as the data series.
			return BrivovikSwing_V99(Input, minSize, considerInsides);
		}

		public BrivovikStatware.BrivovikSwing_V99 BrivovikSwing_V99(ISeries<double> input, int minSize, bool considerInsides)
		{
			if (cacheBrivovikSwing_V99 != null)
				for (int idx = 0; idx < cacheBrivovikSwing_V99.Length; idx++)
					if (cacheBrivovikSwing_V99[idx] != null && cacheBrivovikSwing_V99[idx].MinSize == minSize && cacheBrivovikSwing_V99[idx].ConsiderInsides == considerInsides && cacheBrivovikSwing_V99[idx].EqualsInput(input))
						return cacheBrivovikSwing_V99[idx];
			// With no match, CacheIndicator creates an instance with these two properties set and
			// registers it in the cache array.
			return CacheIndicator<BrivovikStatware.BrivovikSwing_V99>(new BrivovikStatware.BrivovikSwing_V99(){ MinSize = minSize, ConsiderInsides = considerInsides }, input, ref cacheBrivovikSwing_V99);
		}
	}
}

#endregion

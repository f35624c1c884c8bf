/*
 * Builds a chart indicator that feeds each bar's open, high, low, close and time into the mKPO
 * engine and turns what the engine reports into plots, chart drawings, signal series and alerts.
 * OnBarUpdate resets per-bar state and loads the bar. It then asks the engine to evaluate either
 * the previous bar or, with SignalsInRealTime, the current one, and calls runKPO when the engine
 * returns true. runKPO reads the engine's properties to draw a "P" text at peak-outs and a line at
 * divergences, removes an earlier divergence line when told to, sets the signal series and writes
 * the three plots. A signal whose bar's candle direction agrees with it counts as strong,
 * otherwise as weak, which picks the color, line style, series and alert.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using NinjaTrader.Cbi;
using System.Windows.Media;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
#endregion

namespace NinjaTrader.NinjaScript.Indicators.BrivovikStatware
{
	/// <summary>
	/// Sets the order of property groups in the indicator's settings grid; a lower number sorts
	/// first.
	/// </summary>
	[Gui.CategoryOrder("Coloring and Text Size", 5000001)]
	[Gui.CategoryOrder("Paramaters", 1000001)]
	[Gui.CategoryOrder("Alerts", 1000002)]
	public class BrivovikPO : Indicator
	{
		/// <summary>
		/// Names the eight signals runKPO can raise; throwAlert matches each one against its own
		/// enable flag, sound file and color.
		/// </summary>
		public enum BrivovikPO_Signal
		{
			BullishPeakOut,
			BearishPeakOut,
			BullishWeakPeakOut,
			BearishWeakPeakOut,
			BullishDivergence,
			BearishDivergence,
			BullishWeakDivergence,
			BearishWeakDivergence
		};
		
		#region Variables
		private Brush divLineColor = Brushes.Green;
		private Brush weakDivLineColor = Brushes.Green;
		private Brush peakOutTextColor = Brushes.Green;
		private Brush invalidPeakOutTextColor = Brushes.Gray;
		private int peakOutTextSize = 12;
		private double slopeFilter = .01; 
		private int tolerance = 2; 
		private int numBars = 55; 
		private double peakStDev = 2.25;
		private double fixedPOline=200;
		private int shortCycle = 8; 
		private int longCycle = 65;
		private float lineOfSight = 1; 
		private int bridgeFilter = 2;
		/// <summary>
		/// Histogram value per bar, indexed by CurrentBar; OnBarUpdate appends a zero on each call
		/// so runKPO can write at CurrentBar and look back by the engine's PeakOutHisto offset.
		/// </summary>
		private List<float> KPOVals = new List<float>();
	        private List<bool> histPeaks = new List<bool>();
		private bool showAllDivs = false;
		/// <summary>
		/// Start bar of every divergence runKPO has recorded, in order; entry i goes with the drawn
		/// tag "KPOline" + (i+1), because lineTag is incremented just before each entry is added.
		/// </summary>
		private List<int> divStartBars = new List<int>();
		private int divThisBar = -1;
	        private int textThisBar = -1;
		private bool DEBUG = false;
		private float DLLid = 0;
		private bool peakOut = false;
		private bool posD = false;
		private bool negD = false;
		private bool alrt = false;
		private float KPOVal=0;
		private float prevKPOVal=0;
		private int KPOVals_Index=0;
		private int pivotSize=1;
		private bool peakPivotInsides=true;
		private int bridgePivot=2;
		private bool considerInsides=true;
		private bool useOutsideRule=true;
		private float dStart=0;
		private float dEnd=0;
		private int sensitivity=50;
		private int percent=90;
		private string uid=" ";
		private bool hPeak=false;
		private int MaxBridgePeaks=2;
		private bool delLastTL=false;
		private float newBar=0;
		private float localVal=0;
		private float globalVal=0;
		private bool UseBridgeRules=true;
		private int delTag=0;
		private int lineTag=0;
		private int textTag=0;
		private int prevDivTag=0;
		private int prevTextTag=0;
		private int bridgePeaks=0;
		//  peakOutHisto is the histogram bar counted after a peakOut
		private float peakOutHisto=0;
		// peakOutPrice is the number of bars to shift the text to the peakOut bar
		private float peakOutPrice=0;
		private bool isBridging=false;
		private float pPeak=0;
		private float newbar=0;
		int prevBarNum=0;
		
		private bool init=false;
		/// <summary>
		/// Engine that does the oscillator, peak and divergence work; built in Configure and fed
		/// one bar per OnBarUpdate through loadData before kpo or computeMomentum is called.
		/// </summary>
		private BrivovikPOExt.KPO mKPO;
		
		/// <summary>
		/// Backs the PeakFilter property and reaches the engine only through its constructor.
		/// </summary>
		private double minHistoValue;
		/// <summary>
		/// Chooses which bar the engine evaluates: false evaluates the bar before the newest, true
		/// the newest, and every draw and plot offset in runKPO shifts by one bar accordingly.
		/// </summary>
		private bool signalsInRealTime=false;
		
		/// <summary>
		/// The eight signal series below are reset to 0 on every update and set to 1 on the bar
		/// where runKPO raises the matching signal; momentumPeaks instead copies the engine's
		/// hPeakDirection each run.
		/// </summary>
		private Series<Double> momentumPeaks;
		private Series<Double> bullKPOPeak;
		private Series<Double> bullWeakKPOPeak;
		private Series<Double> bearKPOPeak;
		private Series<Double> bearWeakKPOPeak;
		private Series<Double> bullDivergence;
		private Series<Double> bullWeakDivergence;
		private Series<Double> bearDivergence;
		private Series<Double> bearWeakDivergence;
		
		#endregion
		#region OnStateChange()
		/// <summary>
		/// Runs in two phases: SetDefaults gives plots and alert settings their defaults, and
		/// Configure resets carried state and builds the engine from the current parameter values.
		/// </summary>
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description									= @"Brivovik Peak Oscillator v9.9.1";
				Name										= "BrivovikPO";
				Calculate									= Calculate.OnBarClose;
				IsOverlay									= false;
				DisplayInDataBox							= true;
				DrawOnPricePanel							= true;
				DrawHorizontalGridLines						= true;
				DrawVerticalGridLines						= true;
				PaintPriceMarkers							= true;
				ScaleJustification							= NinjaTrader.Gui.Chart.ScaleJustification.Right;
				IsSuspendedWhileInactive					= false;
				// Plot order matters: the KPOHisto, KPOPeak and PeakOutLine properties read
				// Values[0], Values[1] and Values[2] in this order.
				AddPlot(new Stroke(Brushes.Green), PlotStyle.Hash, "KPOHisto");
				AddPlot(new Stroke(Brushes.Black, 2), PlotStyle.Hash, "KPOPeak");
				AddPlot(new Stroke(Brushes.Blue), PlotStyle.Dot, "PeakOutLine");
				
				// All alerts start disabled; each has its own sound file name, looked up later
				// under the platform's sounds folder.
				BullishPeakOutAlert = false;
				BullishPeakOutSound = @"Alert2.wav";
				BullishWeakPeakOutAlert = false;
				BullishWeakPeakOutSound = @"Alert2.wav";
				BullishDivergenceAlert = false;
				BullishDivergenceSound = @"Alert2.wav";
				BullishWeakDivergenceAlert = false;
				BullishWeakDivergenceSound = @"Alert2.wav";
	
				BearishPeakOutAlert = false;
				BearishPeakOutSound = @"Alert2.wav";
				BearishWeakPeakOutAlert = false;
				BearishWeakPeakOutSound = @"Alert2.wav";
				BearishDivergenceAlert = false;
				BearishDivergenceSound = @"Alert2.wav";
				BearishWeakDivergenceAlert = false;
				BearishWeakDivergenceSound = @"Alert2.wav";
	
				AlertPriority = Priority.Medium;
				AlertResetSeconds = 30;
				divLineColor = Brushes.Green;
				peakOutTextColor = Brushes.Green;
			}
			else if (State == State.Configure)
			{
				// Clears the values OnBarUpdate carries from one call to the next, so the first
				// bar after Configure is treated as a new bar.
				DLLid = 0;
				prevKPOVal=0;
				KPOVal=0;
				KPOVals_Index=0;
				prevBarNum=0;
				
				// Parameters are copied into the engine once here, so later changes to these
				// fields do not reach it until Configure runs again; lineOfSight is scaled by 100,
				// so the default 1 becomes 100.
				mKPO = new BrivovikPOExt.KPO(pivotSize,
						considerInsides,
						bridgePeaks,
						bridgePivot,
						shortCycle,
						longCycle,
						tolerance,
						numBars,
						(float)slopeFilter,
						sensitivity,
						(float)(lineOfSight*100),
						(float)peakStDev,
						percent,
						(float)fixedPOline,
						bridgeFilter,
						minHistoValue,
						useOutsideRule,
						bridgeFilter,
						UseBridgeRules,
						signalsInRealTime);
			  	
				momentumPeaks	 				= new Series<Double>(this);
				bullKPOPeak 					= new Series<Double>(this);
				bullWeakKPOPeak 				= new Series<Double>(this);
				bearKPOPeak 					= new Series<Double>(this);
				bearWeakKPOPeak 				= new Series<Double>(this);
				bullDivergence 					= new Series<Double>(this);	
				bullWeakDivergence 				= new Series<Double>(this);
				bearDivergence	 				= new Series<Double>(this);
				bearWeakDivergence	 			= new Series<Double>(this);
				
				VendorLicense("BrivovikAndCompany", "BrivovikStatware", "www.vendor.example", "support@vendor.example");
			}
		}
		#endregion
		#region OnBarUpdate()
		/// <summary>
		/// Calculate is OnBarClose, so each call handles one closed bar; CurrentBar + 1 gives the
		/// one-based bar number the engine uses.
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Keeps the last computed value before this bar's work clears KPOVal.
			if (IsFirstTickOfBar)
			{
				prevKPOVal=KPOVal;
			}
			// Per-bar flags and values start from zero each call so nothing from the previous bar
			// leaks into this one.
			peakOut=false;
			posD=false;
			negD=false;
			alrt=false;
			KPOVal=0;
			dStart=0;
			dEnd=0;
			hPeak=false;
			delLastTL=false;
			newbar=0;
			localVal=0;
			globalVal=0;
			peakOutHisto=0;
			peakOutPrice=0;
			isBridging=false;
			pPeak=0;
			
			// Signal series default to 0 for this bar; only runKPO sets one of them to 1.
			bullKPOPeak[0]=0;
			bullWeakKPOPeak[0]=0;
			bearKPOPeak[0]=0;
			bearWeakKPOPeak[0]=0;
			bullDivergence[0]=0;
			bullWeakDivergence[0]=0;
			bearDivergence[0]=0;
			bearWeakDivergence[0]=0;
	
			// Encodes the bar date as an eight-digit year-month-day integer for the engine.
			int date=int.Parse(Time[0].ToString("yyyyMMdd"));
			// The engine must receive the bar before kpo or computeMomentum is asked about it.
			mKPO.loadData((float)Open[0], (float)High[0], (float)Low[0], (float)Close[0], CurrentBar+1, date, Time[0]);
			
			// One entry per call keeps these lists aligned with CurrentBar for the writes in
			// runKPO.
			KPOVals.Add(0);
			histPeaks.Add(false);
	
            		int barNum = CurrentBar + 1;
			// A new bar, or any bar in real-time mode, is evaluated once at least four bars exist:
			// CurrentBar 3 gives barNum 4 and 4-1-3 = 0, which passes, while CurrentBar 2 gives -1
			// and is skipped.
			if (((barNum > prevBarNum)||signalsInRealTime) && ((barNum-1-3) > -1))
			{
				if (!signalsInRealTime)
                		{
                			// Evaluates the bar before the newest; for CurrentBar 10, barNum is 11
                			// and kpo(10) is asked, which is why runKPO writes plots one bar back
                			// in this mode.
                			if(mKPO.kpo(barNum - 1))
                			{
						runKPO(barNum);
                			}
                		}
                		else
                		{
					// Real-time mode evaluates the newest bar itself, so runKPO uses zero offsets.
					if (signalsInRealTime&&mKPO.kpo(barNum))
					{
						runKPO(barNum);
					}
                		}
			}
			else if ((barNum==prevBarNum)&&(barNum-1 > -1))
			{
				// Same bar again without real-time mode: only the histogram is recomputed, and the
				// other ref outputs are discarded.
				float emptyVal, emptyVal2, emptyVal3, emptyVal4;
				float emptyVal5 = 0, xKPOVal=0 , lineVal=0, absKPOVal=0;
				emptyVal = 0;
				emptyVal2 = 0;
				emptyVal3 = 0;
				emptyVal4 = 0;
				// Passes barNum with the bar numbers one, two and three back, in the order barNum,
				// barNum-2, barNum-3, barNum-1.
				mKPO.computeMomentum(ref emptyVal,
						      ref emptyVal5,
						      ref xKPOVal,
						      ref emptyVal2,
						      ref absKPOVal,
						      ref lineVal,
						      ref emptyVal3,
						      ref emptyVal4,
						      barNum,
						      barNum-2,
						      barNum-3,
						      barNum-1);
				// With Newbar and DeleteLastTL cleared, runKPO draws nothing new and deletes
				// nothing; it only refreshes the current-bar plot values.
				mKPO.kxpoval=xKPOVal;
				mKPO.DeleteLastTL=false;
				mKPO.Newbar=false;
				runKPO(barNum);
			}
			
			// Remembered so the next call can tell a new bar (larger number) from a repeat of the
			// same one.
			prevBarNum = CurrentBar + 1;
		}
		#endregion
		#region runKPO(barNum)
		/// <summary>
		/// Reads the engine's state after an evaluation and turns it into drawings, signals and
		/// plot values; the engine must already have been asked about barNum.
		/// </summary>
		private void runKPO(int barNum)
		{
			KPOVals[CurrentBar]=mKPO.kxpoval;
			histPeaks[CurrentBar] = mKPO.HPeak;
			// A PeakOutHisto of -1 means the engine reports no peak-out on this new bar.
			if ((mKPO.Newbar==true)&&(mKPO.PeakOutHisto!=-1))
			{
				// Bar-close mode evaluated the previous bar, so drawings move one extra bar back;
				// real-time mode uses zero.
				int offset=1;
				if (signalsInRealTime)
				{
					offset=0;
				}
				// The tag uses textTag before it is incremented, and the increment makes the next
				// peak-out text use a new tag instead of replacing this one.
				string tag="KPOtext"+textTag;
				string txt="P";
				// Places the text at the engine's peak-out bar plus the mode offset; a
				// PeakOutPrice of 2 in bar-close mode draws 3 bars ago.
				int barsAgo=mKPO.PeakOutPrice+offset;
				SimpleFont myFont = new SimpleFont("Arial", peakOutTextSize);
				Brush transparentBrush = Brushes.Transparent;
				bool isAutoScale = true;
				int yPixelOffset = 0;
				TextAlignment alignment = TextAlignment.Center;
				double yy;
				
				// The sign of the histogram value PeakOutHisto bars back picks the side: negative
				// is bullish, positive is bearish, and exactly zero draws and signals nothing.
				if(KPOVals[CurrentBar-mKPO.PeakOutHisto]<0)
				{
					// Sets the text 1.2 average true ranges below the low; an average of 5.0 puts
					// it 6.0 under the low.
					double[] TRValues = computeTrueRangeOver10Bars();
					double average = computeAverage(TRValues);
					average *= 1.2;		
				
					textTag++;
					bool isValidBar;
					// Checks the same bar the engine evaluated: the newest in real-time mode, one
					// bar back otherwise.
					if (signalsInRealTime)
					{
						isValidBar=IsValidUpBar(0);
					}
					else
					{
						isValidBar=IsValidUpBar(1);
					}

					// Low is read at the same bar the text is drawn at, so the text sits under
					// that bar.
					yy = Low[mKPO.PeakOutPrice+offset] - average;
					if (isValidBar)
						Draw.Text(this, tag, isAutoScale, txt, barsAgo, yy, yPixelOffset, peakOutTextColor, myFont, alignment, transparentBrush, transparentBrush, 10);
				    	else	 // draw gray text
						Draw.Text(this, tag, isAutoScale, txt, barsAgo, yy, yPixelOffset, invalidPeakOutTextColor, myFont, alignment, transparentBrush, transparentBrush, 10);
					
					// A valid bar gives the strong bullish signal; otherwise the weak one,
					// matching the gray text color.
					if (isValidBar)
					{
						bullKPOPeak[0]=1;
						throwAlert(BrivovikPO_Signal.BullishPeakOut, "Bullish BrivovikPO PeakOut");
					}
					else
					{
						bullWeakKPOPeak[0]=1;
						throwAlert(BrivovikPO_Signal.BullishWeakPeakOut, "Bullish Weak BrivovikPO PeakOut");
					}
				}
				else if(KPOVals[CurrentBar-mKPO.PeakOutHisto]>0)
				{	
					double[] TRValues = computeTrueRangeOver10Bars();
					double average = computeAverage(TRValues);
					average *= 1.2;
						
					textTag++;
					bool isValidBar;
					if (signalsInRealTime)
					{
						isValidBar=IsValidDownBar(0);
					}
					else
					{
						isValidBar=IsValidDownBar(1);
					}


					// Mirror of the bullish case: the text goes 1.2 average true ranges above the
					// high, and a down or flat bar makes the signal strong.
					yy = High[mKPO.PeakOutPrice+offset] + average;
					if (isValidBar)
						Draw.Text(this, tag, isAutoScale, txt, barsAgo, yy, yPixelOffset, peakOutTextColor, myFont, alignment, transparentBrush, transparentBrush, 10);
					else // draw gray text
						Draw.Text(this, tag, isAutoScale, txt, barsAgo, yy, yPixelOffset, invalidPeakOutTextColor, myFont, alignment, transparentBrush, transparentBrush, 10);

					if (isValidBar)
					{
						bearKPOPeak[0]=1;
						throwAlert(BrivovikPO_Signal.BearishPeakOut, "Bearish BrivovikPO PeakOut");
					}
					else
					{
						bearWeakKPOPeak[0]=1;
						throwAlert(BrivovikPO_Signal.BearishWeakPeakOut, "Bearish Weak BrivovikPO PeakOut");
					}
				}
			}
			// The engine can ask to take back its last divergence line; this is skipped when all
			// divergences are to stay on the chart or while the engine is bridging.
			if ((mKPO.DeleteLastTL == true) && (!showAllDivs) && (mKPO.IsBridging==false))
			{
				int compVal = mKPO.DivergeStart;
				
				// Searches from the newest entry, so if two entries share the start bar, the later
				// line is removed.
				for (int i=divStartBars.Count-1; i >=0; i--)
				{
					if (divStartBars[i] == compVal)
					{
						// Tag i+1 matches how the line was named when lineTag was incremented
						// before the entry at index i was added.
						string tag = "KPOline" + (i+1);
						RemoveDrawObject( tag );
						// The entry stays, marked as removed (no start bar is -1), so later entries
						// keep their positions and tags, and the next line takes a new tag.
						divStartBars[i] = -1;
						break;
					}
				}			
			}
			// NegD leads to a bullish divergence drawn under lows; PosD leads to a bearish one
			// drawn over highs.
			if (mKPO.Newbar==true)
			{
				if ((mKPO.PosD==true)||(mKPO.NegD==true))
				{
					double[] TRValues = computeTrueRangeOver10Bars();
					double average = computeAverage(TRValues);
					// Offsets the line from price by 0.15 average true ranges, much closer than
					// the 1.2 used for peak-out text.
					average *= .15;
					
					// Plots the divergence line
					double startLine;
					double endLine;
					if (mKPO.NegD)
					{
						// Converts the engine's start and end bar numbers to bars-ago with barNum
						// minus the bar number; with barNum 120 and DivergeStart 100 the line
						// starts 20 bars ago.
						startLine = Low[barNum-mKPO.DivergeStart] - average;
                      				endLine = Low[barNum-mKPO.DivergeEnd] - average;
					}
					else
					{
						startLine = High[barNum-mKPO.DivergeStart] + average;
			       	 		endLine = High[barNum-mKPO.DivergeEnd] + average;
					}
					
					// Incremented for every divergence, drawn or not, so the tag numbers stay in
					// step with divStartBars.
					lineTag++;
					// While bridging, no line, series value or alert is produced, but the start
					// bar is still recorded below.
					if (!mKPO.IsBridging)
					{
						if (mKPO.NegD == false)
						{
							bool isValidBar=Boolean.Parse("false");
							// In real-time mode the confirming bar is taken one bar nearer; the >
							// 0 guard keeps the index from reaching -1.
							if (signalsInRealTime&&(mKPO.DivConfirmBar>0))
							{
								isValidBar=IsValidDownBar(mKPO.DivConfirmBar-1);
							}
							else
							{
								isValidBar=IsValidDownBar(mKPO.DivConfirmBar);
							}
							if (isValidBar)
							{
								Draw.Line(this, "KPOline" + lineTag, true, barNum-mKPO.DivergeStart, startLine, barNum-mKPO.DivergeEnd, endLine, divLineColor, DashStyleHelper.Solid, 2);
								bearDivergence[0]=1;
								throwAlert(BrivovikPO_Signal.BearishDivergence, "Bearish BrivovikPO Divergence");
							}
							else
							{
								Draw.Line(this, "KPOline" + lineTag, true, barNum-mKPO.DivergeStart, startLine, barNum-mKPO.DivergeEnd, endLine, weakDivLineColor, DashStyleHelper.Dot, 2);
								bearWeakDivergence[0]=1;
								throwAlert(BrivovikPO_Signal.BearishWeakDivergence, "Bearish Weak BrivovikPO Divergence");
							}
						}
						else
						{
							bool isValidBar=Boolean.Parse("false");
							if (signalsInRealTime&&(mKPO.DivConfirmBar>0))
							{
								isValidBar=IsValidUpBar(mKPO.DivConfirmBar-1);
							}
							else
							{
								isValidBar=IsValidUpBar(mKPO.DivConfirmBar);
							}
							if (isValidBar)
							{
								Draw.Line(this, "KPOline" + lineTag, true, barNum-mKPO.DivergeStart, startLine, barNum-mKPO.DivergeEnd, endLine, divLineColor, DashStyleHelper.Solid, 2);
								bullDivergence[0]=1;
								throwAlert(BrivovikPO_Signal.BullishDivergence, "Bullish BrivovikPO Divergence");
							}
							else
							{
								Draw.Line(this, "KPOline" + lineTag, true, barNum-mKPO.DivergeStart, startLine, barNum-mKPO.DivergeEnd, endLine, weakDivLineColor, DashStyleHelper.Dot, 2);
								bullWeakDivergence[0]=1;
								throwAlert(BrivovikPO_Signal.BullishWeakDivergence, "Bullish Weak BrivovikPO Divergence");
							}
						}
					}
					// Added after drawing so index Count-1 corresponds to tag "KPOline" + lineTag.
					divStartBars.Add(mKPO.DivergeStart);
				}
			}
               
			momentumPeaks[0]=mKPO.hPeakDirection;
			// In bar-close mode on a new bar, the peak value goes two bars back, one further than
			// the histogram; otherwise it goes one bar back, and when there is no peak that slot
			// is reset to 0.
			if ((mKPO.HPeak==true)&&(mKPO.Newbar==true)&&(!signalsInRealTime))
			{
				KPOPeak[2] = mKPO.HPeakValue;
			}
			else if ((mKPO.HPeak==true)&&(signalsInRealTime))
			{
				KPOPeak[1] = mKPO.HPeakValue;
			}
			else
			{
				KPOPeak[1] = 0;
			}
			// Bar-close mode on a new bar writes the histogram and peak-out line for the evaluated
			// bar one back; repeats and real-time mode write the current bar.
			if ((mKPO.Newbar==true)&&(!signalsInRealTime))
			{
				KPOHisto[1] = mKPO.kxpoval;
				PeakOutLine[1] = mKPO.LocalVal;
			}
			else
			{
				KPOHisto[0] = mKPO.kxpoval;
				PeakOutLine[0] = mKPO.LocalVal;
			}
		}
		#endregion
		#region Update Helpers
		
		/// <summary>
		/// Checks each enable flag on its own and raises only the alert whose signal matches; the
		/// sound path is the install directory's sounds folder plus the file name, so Alert2.wav
		/// resolves to InstallDir\sounds\Alert2.wav.
		/// </summary>
		private void throwAlert(BrivovikPO_Signal signal, string msg)
		{
			if ((BullishPeakOutAlert))
			{
				if (signal == BrivovikPO_Signal.BullishPeakOut)
				{
					// Uses the signal's own color as the alert's foreground on a black background
					// and rearms after AlertResetSeconds.
					Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BullishPeakOutSound, AlertResetSeconds, Brushes.Black, peakOutTextColor);
				}
			}
			
			if ((BullishWeakPeakOutAlert))
			{
				if (signal == BrivovikPO_Signal.BullishWeakPeakOut)
				{
					Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BullishWeakPeakOutSound, AlertResetSeconds, Brushes.Black, invalidPeakOutTextColor);
				}
			}
			
			if ((BullishDivergenceAlert))
			{
				if (signal == BrivovikPO_Signal.BullishDivergence)
				{
					Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BullishDivergenceSound, AlertResetSeconds, Brushes.Black, divLineColor);
				}
			}
			
			
			if ((BullishWeakDivergenceAlert))
			{
				if (signal == BrivovikPO_Signal.BullishWeakDivergence)
				{
					Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BullishWeakDivergenceSound, AlertResetSeconds, Brushes.Black, weakDivLineColor);
				}
			}
			
			
			if ((BearishPeakOutAlert))
			{
				if (signal == BrivovikPO_Signal.BearishPeakOut)
				{
					Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BearishPeakOutSound, AlertResetSeconds, Brushes.Black, peakOutTextColor);
				}
			}
			
			if ((BearishWeakPeakOutAlert))
			{
				if (signal == BrivovikPO_Signal.BearishWeakPeakOut)
				{
					Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BearishWeakPeakOutSound, AlertResetSeconds, Brushes.Black, invalidPeakOutTextColor);
				}
			}
			
			if ((BearishDivergenceAlert))
			{
				if (signal == BrivovikPO_Signal.BearishDivergence)
				{
					Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BearishDivergenceSound, AlertResetSeconds, Brushes.Black, divLineColor);
				}
			}
			
			
			if ((BearishWeakDivergenceAlert))
			{
				if (signal == BrivovikPO_Signal.BearishWeakDivergence)
				{
					Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BearishWeakDivergenceSound, AlertResetSeconds, Brushes.Black, weakDivLineColor);
				}
			}
		}
		
		/// <summary>
		/// True range for the newest ten bars, each using the previous bar's close; reading
		/// Close[i+1] up to Close[10] needs eleven bars of data. With High 105, Low 100 and a prior
		/// close of 98, the range is 105 - 98 = 7.
		/// </summary>
		private double[] computeTrueRangeOver10Bars()
        	{
			double[] TRValues = new double[10];	
			for (int i=0; i<10; i++)
			{
				TRValues[i]= Math.Max(High[i], Close[i+1]) - Math.Min(Low[i], Close[i+1]);
			}
			return TRValues;
		}
		
		/// <summary>
		/// Arithmetic mean; with the ten true ranges it divides by 10, and an empty array would
		/// give 0/0, which is NaN for doubles.
		/// </summary>
		private double computeAverage(double[] values)
		{
			int count=0;
			double sum=0;
			foreach(double v in values)
			{
				sum+=v;
				count++;
			}
			sum = sum/count;
			return sum;
		}
		
		/// <summary>
		/// Index is bars ago; a bar with close at or above its open counts as up, so a flat bar is
		/// valid both up and down.
		/// </summary>
		private bool IsValidUpBar(int index)
		{
			if (Open[index] > Close[index])
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Index is bars ago; a bar with close at or below its open counts as down.
		/// </summary>
		private bool IsValidDownBar(int index)
		{
			if (Open[index] < Close[index])
			{
				return false;
			}
			return true;
		}
		#endregion
		#region Properties
		/// <summary>
		/// Exposes the plots in AddPlot order; hidden from the grid and excluded from XML saving.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public Series<double> KPOHisto
		{
			get { return Values[0]; }
		}
		[Browsable(false)]
		[XmlIgnore()]
		public Series<double> KPOPeak
		{
			get { return Values[1]; }
		}
		[Browsable(false)]
		[XmlIgnore()]
		public Series<double> PeakOutLine
		{
			get { return Values[2]; }
		}
		/// <summary>
		/// Signal series for other scripts to read: 1 on the bar the signal was raised, 0
		/// elsewhere.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
        public Series<double> BullKPOPeak
        {
                        get { return bullKPOPeak; }
        }
        [Browsable(false)]
		[XmlIgnore()]
        public Series<double> BullWeakKPOPeak
        {
                        get { return bullWeakKPOPeak; }
        }
        [Browsable(false)]
		[XmlIgnore()]
        public Series<double> BearKPOPeak
        {
                        get { return bearKPOPeak; }
        }
        [Browsable(false)]
		[XmlIgnore()]
        public Series<double> BearWeakKPOPeak
        {
                        get { return bearWeakKPOPeak; }
        }
        [Browsable(false)]
		[XmlIgnore()]
        public Series<double> BullDivergence
        {
                        get { return bullDivergence; }
        }
        [Browsable(false)]
		[XmlIgnore()]
        public Series<double> BullWeakDivergence
        {
                        get { return bullWeakDivergence; }
        }
        [Browsable(false)]
		[XmlIgnore()]
        public Series<double> BearDivergence
        {
                        get { return bearDivergence; }
        }
        [Browsable(false)]
		[XmlIgnore()]
        public Series<double> BearWeakDivergence
        {
                        get { return bearWeakDivergence; }
        }
        [Browsable(false)]
		[XmlIgnore()]
		public Series<double> MomentumPeaks
		{
			get{return momentumPeaks;}
		}
        /// <summary>
        /// The Brush itself is excluded from XML; the hidden string companion below saves and
        /// restores it through Serialize.
        /// </summary>
        [Description("Diverge Line Color")]
        [Category("Coloring and Text Size")]
        [XmlIgnore()]
        public Brush DivLineColor
        {
            	get { return divLineColor; }
           	set { divLineColor = value; }
        }

		[Browsable(false)]
		public string DivLineColorSerialize
		{
			get { return Serialize.BrushToString(divLineColor); }
			set { divLineColor = Serialize.StringToBrush(value); }
		}
		
        [Description("Weak Diverge Line Color")]
        [Category("Coloring and Text Size")]
        [XmlIgnore()]
        public Brush WeakDivLineColor
        {
            get { return weakDivLineColor; }
            set { weakDivLineColor = value; }
        }

		[Browsable(false)]
		public string WeakDivLineColorSerialize
		{
			get { return Serialize.BrushToString(weakDivLineColor); }
			set { weakDivLineColor = Serialize.StringToBrush(value); }
		}
		
        [Description("Peak Out Signal Text Color on a Valid Bar")]
        [Category("Coloring and Text Size")]
        [XmlIgnore()]
        public Brush PeakOutTextColor
        {
            	get { return peakOutTextColor; }
            	set { peakOutTextColor = value; }
        }

		[Browsable(false)]
		public string PeakOutTextColorSerialize
		{
			get { return Serialize.BrushToString(peakOutTextColor); }
			set { peakOutTextColor = Serialize.StringToBrush(value); }
		}
		
		[Description("Peak Out Signal Text Color on an Invalid Bar")]
        [Category("Coloring and Text Size")]
        [XmlIgnore()]
        public Brush InvalidPeakOutTextColor
        {
            	get { return invalidPeakOutTextColor; }
            	set { invalidPeakOutTextColor = value; }
        }

		[Browsable(false)]
		public string InvalidPeakOutTextColorSerialize
		{
			get { return Serialize.BrushToString(invalidPeakOutTextColor); }
			set { invalidPeakOutTextColor = Serialize.StringToBrush(value); }
		}
        
		/// <summary>
		/// Font size for the "P" text; a new Arial font of this size is made for each peak-out.
		/// </summary>
		[Description("Peak Out Signal Text Size")]
        [Category("Coloring and Text Size")]
        public int PeakOutTextSize
        {
            	get { return peakOutTextSize; }
            	set { peakOutTextSize = value; }
        }
	
		/// <summary>
		/// Properties marked NinjaScriptProperty become arguments of the generated BrivovikPO
		/// factory methods and part of their cache match.
		/// </summary>
		[Description("Show All Divergences")]
        	[Category("Parameters")]
		[NinjaScriptProperty]
        public bool ShowAllDivs
        {
            	get { return showAllDivs; }
            	set { showAllDivs = value; }
        }
				
		[Category("Parameters")]
		[Description("Slope Filter")]
		[NinjaScriptProperty]
		public double SlopeFilter
		{
			get { return slopeFilter; }
			set { slopeFilter = value; }
		}
		
		[Description("Tolerance")]
        	[Category("Parameters")]
		[NinjaScriptProperty]
        public int Tolerance
        {
            	get { return tolerance; }
            	set { tolerance = value; }
        }
				
		[Category("Parameters")]
		[Description("NumBars")]
		[NinjaScriptProperty]
		public int NumBars
		{
			get { return numBars; }
			set { numBars = value; }
		}
		
		[Category("Parameters")]
		[Description("Peak Std Deviation")]
		[NinjaScriptProperty]
		public double PeakStdDev
		{
			get { return peakStDev; }
			set { peakStDev = value; }
		}
		
		[Category("Parameters")]
		[Description("Peak Fixed")]
		[NinjaScriptProperty]
		public double PeakFixed
		{
			get { return fixedPOline; }
			set { fixedPOline = value; }
		}
		
		[Description("Short Cycle Length")]
        	[Category("Parameters")]
		[NinjaScriptProperty]
        public int ShortCycle
        {
            	get { return shortCycle; }
            	set { shortCycle = value; }
        }
        
        	[Description("Long Cycle Length")]
        	[Category("Parameters")]
		[NinjaScriptProperty]
        public int LongCycle
        {
            	get { return longCycle; }
            	set { longCycle = value; }
        }
        
		[Category("Parameters")]
		[Description("Number of KSW2 peaks for bridging check")]
		[NinjaScriptProperty]
		public int BridgeFilter
		{
			get { return bridgeFilter; }
			set { bridgeFilter = value; }
		}
		
		/// <summary>
		/// Stored in minHistoValue and given to the engine at Configure.
		/// </summary>
		[Category("Parameters")]
		[Description("Minimum value for considering a peak")]
		[NinjaScriptProperty]
		public double PeakFilter
		{
			get { return minHistoValue; }
			set { minHistoValue = value; }
		}
		
		/// <summary>
		/// Switches runKPO between evaluating the previous closed bar and the newest bar.
		/// </summary>
		[Category("Parameters")]
		[Description("Signals In Real Time")]
		[NinjaScriptProperty]
		public bool SignalsInRealTime
		{
			get { return signalsInRealTime; }
			set { signalsInRealTime = value; }
		}
		
		#endregion
		#region Alerts
		
		/// <summary>
		/// Alert settings carry no NinjaScriptProperty, so they are not factory arguments and do
		/// not affect cache matching.
		/// </summary>
		[Display(ResourceType = typeof(Custom.Resource), Name = "Bullish PeakOut", GroupName = "Alerts", Order = 0)]
		public bool BullishPeakOutAlert
		{ get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Bullish PeakOut Sound", GroupName = "Alerts", Order = 1)]
		public string BullishPeakOutSound
		{ get; set; }
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Bullish Weak PeakOut", GroupName = "Alerts", Order = 2)]
		public bool BullishWeakPeakOutAlert
		{ get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Bullish Weak PeakOut Sound", GroupName = "Alerts", Order = 3)]
		public string BullishWeakPeakOutSound
		{ get; set; }
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Bullish Divergence", GroupName = "Alerts", Order = 4)]
		public bool BullishDivergenceAlert
		{ get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Bullish Divergence Sound", GroupName = "Alerts", Order = 5)]
		public string BullishDivergenceSound
		{ get; set; }
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Bullish Weak Divergence", GroupName = "Alerts", Order = 6)]
		public bool BullishWeakDivergenceAlert
		{ get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Bullish Weak Divergence Sound", GroupName = "Alerts", Order = 7)]
		public string BullishWeakDivergenceSound
		{ get; set; }
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Bearish PeakOut", GroupName = "Alerts", Order = 8)]
		public bool BearishPeakOutAlert
		{ get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Bearish PeakOut Sound", GroupName = "Alerts", Order = 9)]
		public string BearishPeakOutSound
		{ get; set; }
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Bearish Weak PeakOut", GroupName = "Alerts", Order = 10)]
		public bool BearishWeakPeakOutAlert
		{ get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Bearish Weak PeakOut Sound", GroupName = "Alerts", Order = 11)]
		public string BearishWeakPeakOutSound
		{ get; set; }
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Bearish Divergence", GroupName = "Alerts", Order = 12)]
		public bool BearishDivergenceAlert
		{ get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Bearish Divergence Sound", GroupName = "Alerts", Order = 13)]
		public string BearishDivergenceSound
		{ get; set; }
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Bearish Weak Divergence", GroupName = "Alerts", Order = 14)]
		public bool BearishWeakDivergenceAlert
		{ get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Bearish Weak Divergence Sound", GroupName = "Alerts", Order = 15)]
		public string BearishWeakDivergenceSound
		{ get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Priority Level", GroupName = "Alerts", Order = 16)]
		public Priority AlertPriority
		{ get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Alert Reset Seconds", GroupName = "Alerts", Order = 17)]
		public int AlertResetSeconds
		{ get; set; }
		#endregion
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		/// <summary>
		/// Instances already created with given parameters, reused by the factory methods below.
		/// </summary>
		private BrivovikStatware.BrivovikPO[] cacheBrivovikPO;
		public BrivovikStatware.BrivovikPO BrivovikPO(bool showAllDivs, double slopeFilter, int tolerance, int numBars, double peakStdDev, double peakFixed, int shortCycle, int longCycle, int bridgeFilter, double peakFilter, bool signalsInRealTime)
		{
			// Uses the calling script's Input as the data series.
			return BrivovikPO(Input, showAllDivs, slopeFilter, tolerance, numBars, peakStdDev, peakFixed, shortCycle, longCycle, bridgeFilter, peakFilter, signalsInRealTime);
		}

		public BrivovikStatware.BrivovikPO BrivovikPO(ISeries<double> input, bool showAllDivs, double slopeFilter, int tolerance, int numBars, double peakStdDev, double peakFixed, int shortCycle, int longCycle, int bridgeFilter, double peakFilter, bool signalsInRealTime)
		{
			// Linear search for an instance whose parameters compare exactly equal, doubles
			// included, and whose input matches; the first hit is reused.
			if (cacheBrivovikPO != null)
				for (int idx = 0; idx < cacheBrivovikPO.Length; idx++)
					if (cacheBrivovikPO[idx] != null && cacheBrivovikPO[idx].ShowAllDivs == showAllDivs && cacheBrivovikPO[idx].SlopeFilter == slopeFilter && cacheBrivovikPO[idx].Tolerance == tolerance && cacheBrivovikPO[idx].NumBars == numBars && cacheBrivovikPO[idx].PeakStdDev == peakStdDev && cacheBrivovikPO[idx].PeakFixed == peakFixed && cacheBrivovikPO[idx].ShortCycle == shortCycle && cacheBrivovikPO[idx].LongCycle == longCycle && cacheBrivovikPO[idx].BridgeFilter == bridgeFilter && cacheBrivovikPO[idx].PeakFilter == peakFilter && cacheBrivovikPO[idx].SignalsInRealTime == signalsInRealTime && cacheBrivovikPO[idx].EqualsInput(input))
						return cacheBrivovikPO[idx];
			// With no match, CacheIndicator takes a new instance with these parameters and adds it
			// to the cache array.
			return CacheIndicator<BrivovikStatware.BrivovikPO>(new BrivovikStatware.BrivovikPO(){ ShowAllDivs = showAllDivs, SlopeFilter = slopeFilter, Tolerance = tolerance, NumBars = numBars, PeakStdDev = peakStdDev, PeakFixed = peakFixed, ShortCycle = shortCycle, LongCycle = longCycle, BridgeFilter = bridgeFilter, PeakFilter = peakFilter, SignalsInRealTime = signalsInRealTime }, input, ref cacheBrivovikPO);
		}
	}
}

#endregion

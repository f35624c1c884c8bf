/*
 * Turns each chart bar into "L" and "S" text labels, colored dots at the bar midpoint, alerts and
 * two numeric code series, using two external engines. Every bar's prices first go to the mKSW
 * swing detector, and the pivots it reports are appended to HighSwings and LowSwings; bars after a
 * fixed cutoff also go to mKEES, numbered from 1. OnBarUpdate calls mKEES.kees once per new engine
 * bar, or on every update in real-time-signal mode. runKEES then reads the lperm, sperm, lSIG_81
 * and sSIG_81 flags, copies the newest swing into the key swing lists and compares it with earlier
 * swings to choose a warning, first class or second class label. Call order matters: loadData
 * comes before runBrivovikSwing and kees before runKEES, and Newbar and prevPermCode are set on
 * mKEES only after runKEES. The generated section at the end reuses a cached instance when the
 * parameters match.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using System.Windows;
using System.Windows.Media;
using System.IO;
using NinjaTrader.NinjaScript.Indicators.BrivovikStatware;
using FennoVik;
using LanraRen;
using NinjaTrader.Custom;
#endregion

namespace NinjaTrader.NinjaScript.Indicators.BrivovikStatware
{
	/// <summary>
	/// Orders the property grid groups: Parameters, then Alerts, then text sizes and colors. The
	/// swing lists and engine objects last for the whole life of an instance, while most bool and
	/// float fields are cleared on every OnBarUpdate.
	/// </summary>
	[CategoryOrder("Parameters", 1000001)]
	[CategoryOrder("Alerts", 1000002)]
	[CategoryOrder("Text Sizes and Colors", 5000001)]
	public class KEES : Indicator
	{
		#region Variables
		
        //v9.9
		private bool		signalsInRealTime 			= false;
        //////////////////////////////////////////
		private bool 		dots 						= true;
		
		//Swing parameters
		private bool 		DEBUG = false;
		
		//permission Stoch parameters
		private int 		length 						= 9;	
		/// <summary>
		/// length and multiplier back the Length and Multiplier properties. They're read only when
		/// mKEES is built in State.Configure, so a change takes effect only after the indicator is
		/// configured again.
		/// </summary>
		private int 		multiplier 					= 3;
		
		//KEES parameters
		private int 		PivotSize 					= 1;
		/// <summary>
		/// FXRule, PullBackPeaks and reversal1stEntry, like PivotSize above, have no property, so
		/// mKEES is always built with these values.
		/// </summary>
		private int 		FXRule 						= 1;
		private int 		PullBackPeaks 				= 5;
		private bool 		reversal1stEntry 			= true;
		
		//KEES Boolean variables
		private bool 		useInsides = false;
		/// <summary>
		/// alternateSignals goes only to the mKEES constructor, while useInsides above goes to both
		/// mKEES and mKSW.
		/// </summary>
		private bool 		alternateSignals = false;
		
		//DLL Variables
		private float 		DLLid;
		
		//Outside bar variables
		private bool 		OutsideReversalOn 			= true;
		/// <summary>
		/// Both outside-bar switches back the OutsideReversals and OutsideSames properties and
		/// reach mKEES only through its constructor.
		/// </summary>
		private bool 		OutsideSameOn 				= true;
		
		//Main KEES variables
		private bool 		p1 = false;
		private bool 		p2 = false; 
		private bool 		p3 = false;
		private bool 		enter = false; 
		private bool 		alrt = false;
		/// <summary>
		/// Label text handed to Draw.Text; runKEES sets it to "L" or "S" just before drawing.
		/// </summary>
		private string 		plotText		 			= "";
		
		//Long
		private int 		delTag						= 0;
		private int 		textTag						= 0;
		private bool 		upClose						= false;
		private bool 		downClose					= false;
		/// <summary>
		/// These long-side flags, like the short-side ones below, are cleared on every OnBarUpdate.
		/// runKEES decides from mKEES's own lperm, lbuy and UpC members, not from these fields.
		/// </summary>
		private bool 		Lperm1						= false;
		private bool 		Lperm2						= false;
		private bool 		Lperm3						= false;
		private bool 		Lbuy						= false;
		private float 		hPeak						= 0f;
		private bool		v81_Lenter					= false; 
		private string	 	alrt_msgL					= "";
		
		//Short
		private bool 		Sperm1						= false;
		private bool 		Sperm2						= false;
		private bool 		Sperm3						= false;
		private bool 		Sbuy						= false;
		private float 		lPeak						= 0f;
		private bool 		v81_Senter					= false;
		private string	 	alrt_msgS					= "";
		/// <summary>
		/// Cleared with the other per-bar flags in OnBarUpdate.
		/// </summary>
		private float 		FXflag						= 0f;
		
		//logic flags
		private bool		isInitSig					= false;
		private bool 		tBSret						= false;
		private bool		BIG_L						= false;
		private bool		BIG_S						= false;
		private int 		it							= 0;
		
		//logic flags / input
		private bool		r3rdClass					= false;
		
		/// <summary>
		/// Every swing stored by StoreHighSwing and StoreLowSwing, oldest first, with at most one
		/// entry per absolute bar number in a row; these lists only grow.
		/// </summary>
		private List<LanraRen.KeesSwing>	HighSwings	= new List<LanraRen.KeesSwing>();
		private List<LanraRen.KeesSwing>	LowSwings	= new List<LanraRen.KeesSwing>();
		/// <summary>
		/// The key lists take the newest swing from HighSwings or LowSwings each time mKEES raises
		/// sSIG_81 or lSIG_81. That swing is skipped when it matches the last key entry in both
		/// price and bar number.
		/// </summary>
		private List<LanraRen.KeesSwing>	HighKeySwings	= new List<LanraRen.KeesSwing>();
		private List<LanraRen.KeesSwing>	LowKeySwings	= new List<LanraRen.KeesSwing>();
		
		private bool 		newbar 						= false;
		/// <summary>
		/// Engine bar number i from the previous OnBarUpdate; comparing it with the current i tells
		/// a new engine bar from another update of the same one.
		/// </summary>
		private int 		prevBarNum;
		/// <summary>
		/// Chart index of the first bar passed to mKEES, or -1 until then; the engine bar number is
		/// CurrentBar + 1 - firstKeesBar.
		/// </summary>
		private int 		firstKeesBar				= -1;
		/// <summary>
		/// Set to 0 in Configure. The value the engine uses is mKEES.prevPermCode, which is written
		/// after each new-bar run.
		/// </summary>
		private int 		prevPermCode				= 0;

		/// <summary>
		/// Becomes true on the first OnBarUpdate.
		/// </summary>
		private bool 		init 						= false;
		
		//Childern
		private LanraRen.KEES 			mKEES;
		
		//SWING VARIABLES
		private bool 		textOn 						= false;
		/// <summary>
		/// lineOn and textOn are cleared whenever mKSW reports a swing; the other swing fields here
		/// are zeroed at the start of every OnBarUpdate.
		/// </summary>
		private bool 		lineOn 						= false;
		private bool 		considerInsides 			= false;
		private bool 		SwingHPeak 					= false;
		private float 		SwingStartBar 				= 0f;
		private float 		endBar 						= 0f;
		private float 		start2Bar 					= 0f;
		private float 		startP 						= 0f;
		private float 		start2P 					= 0f;
		private bool 		delLast 					= false;
		private bool 		del2ndLast 					= false;
		private int 		Idate 						= 0;
		private int 		SwingDelTag 				= 0;
		private bool 		drawNew 					= false;
		
		private bool 		needReCall 					= false;
		private int 		SwingLineTag 				= 0;
		
		private string 		uid 						= " ";
		private int 		minSize 					= 1;
		private Brush 		SwingColor 					= Brushes.Black;
		
		/// <summary>
		/// Built in Configure from useInsides, and each bar's prices go in through loadData. When
		/// runBrivovikSwing returns true, its peakCode and its StartBar, Start2Bar, Start3Bar and
		/// EndBar values are read as bars-ago offsets into High and Low.
		/// </summary>
		private FennoVik.KSW 			mKSW;

		//font variables
		private int 		offset 						= 0;
		
		/// <summary>
		/// Draw tag of the current label: "Ltext" or "Stext" plus the labeled bar's index. Drawing
		/// again with the same tag replaces the old label, and OnBarUpdate removes tags of the same
		/// form in real-time-signal mode.
		/// </summary>
		private string 		tag							= "";

		//text sizes and colors
		private Brush 		firstLongTextColor 			= Brushes.Blue;
		private Brush 		secondLongTextColor 		= Brushes.Cyan;
		/// <summary>
		/// Color of warning long labels; it also colors the warning long alert, just as the first
		/// and second class colors above color their own alerts.
		/// </summary>
		private Brush 		firstLongEntryTextColor 	= Brushes.Green;
		/// <summary>
		/// Font size for each "L" label, read through LongTextSize every time a label is drawn.
		/// </summary>
		private int 		longTextSize 				= 18;
		private Brush 		firstShortTextColor 		= Brushes.Magenta;
		private Brush 		secondShortTextColor 		= Brushes.Red;
		private Brush 		firstShortEntryTextColor 	= Brushes.Orange;
		private int 		shortTextSize 				= 18;

		//Series <double> and output plots
		private Series<double> 	keesEntry;
		/// <summary>
		/// keesEntry and keesStatus aren't plotted. They're exposed through KeesEntry and
		/// KeesStatus and are reset to 0 at the start of each OnBarUpdate.
		/// </summary>
		private Series<double> 	keesStatus;
      
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void OnStateChange()
		{
			// SetDefaults runs before any bars load and sets the display options, the eight dot
			// plots and the alert defaults. Configure then builds both engines from the current
			// field values.
			if (State == State.SetDefaults)
			{
				//input into KEES of signals on or after the bar close
				Description									= @"Brivovik Easy Entry System v9.9.1";
				Name										= "KEES";
				// With OnBarClose, i rises on every call after the cutoff, so the intrabar branch
				// in OnBarUpdate runs only under another Calculate setting.
				Calculate									= Calculate.OnBarClose;
				IsOverlay									= true;
				DisplayInDataBox							= true;
				DrawOnPricePanel							= true;
				DrawHorizontalGridLines						= true;
				DrawVerticalGridLines						= true;
				PaintPriceMarkers							= true;
				ScaleJustification							= NinjaTrader.Gui.Chart.ScaleJustification.Right;
				IsSuspendedWhileInactive					= false;
				// Plot order fixes the Values indexes that the plot properties read: L1Ent 0, L1
				// 1, L2Ent 2, L2 3, S1Ent 4, S1 5, S2Ent 6, S2 7. Reordering these calls needs the
				// same change there. Width-4 strokes are the entry dots and width-2 strokes the
				// permission-only dots.
				AddPlot(new Stroke(Brushes.Blue, 4), PlotStyle.Dot, "L1Ent"); // Prmt 1st Class [long - warning]
				AddPlot(new Stroke(Brushes.Blue, 2), PlotStyle.Dot, "L1"); // Permt 1st Class [long - confirmed]
				AddPlot(new Stroke(Brushes.Cyan, 4), PlotStyle.Dot, "L2Ent"); // Prmt 2nd Class [long - warning]
				AddPlot(new Stroke(Brushes.Cyan, 2), PlotStyle.Dot, "L2"); // Prmt 2nd Class [long - confirmed]
				AddPlot(new Stroke(Brushes.Magenta, 4), PlotStyle.Dot, "S1Ent"); // Prmt 1st Class - short [short - warning]
				AddPlot(new Stroke(Brushes.Magenta, 2), PlotStyle.Dot, "S1"); // Prmt 1st Class - short [short - confirmed]
				AddPlot(new Stroke(Brushes.Red, 4), PlotStyle.Dot, "S2Ent"); // Prmt 2nd Class - short [short - warning]
				AddPlot(new Stroke(Brushes.Red, 2), PlotStyle.Dot, "S2"); // Prmt 2 Class - short [short - confirmed]
                // Every alert starts switched off. Each has its own sound file name, which
                // throwAlert joins to the sounds folder under the install directory.
                WarningLongAlert = false;
                WarningLongSound = "Alert1.wav";
                FirstClassLongAlert = false;
                FirstClassLongSound = "Alert1.wav";
                SecondClassLongAlert = false;
                SecondClassLongSound = "Alert1.wav";
                WarningShortAlert = false;
                WarningShortSound = "Alert1.wav";
                FirstClassShortAlert = false;
                FirstClassShortSound = "Alert1.wav";
                SecondClassShortAlert = false;
                SecondClassShortSound = "Alert1.wav";
                AlertPriority = Priority.High;
                // Passed to Alert as the re-arm time, so an alert with the same message can sound
                // again only after this many seconds.
                AlertResetSeconds = 30;
               
            }
			else if (State == State.Configure)
			{
				// Starting prevBarNum at 0 makes the first engine bar (i = 1) count as new,
				// although nothing is evaluated until i reaches 3.
				prevBarNum  = 0;
				prevPermCode = 0;
				
				//Initialize children classes/////////////////////////
				
				//KEES class
				mKEES = new LanraRen.KEES(PivotSize, length, multiplier, FXRule, r3rdClass, PullBackPeaks, useInsides, reversal1stEntry, 5, 1, alternateSignals, OutsideReversalOn, OutsideSameOn);
				
				//KSWING class
				mKSW = new FennoVik.KSW(1, useInsides);
                /////////////////////////////////
				
				keesEntry = new Series<double>(this);
				// Series bound to this indicator hold one value per chart bar, like the plots do.
				keesStatus = new Series<double>(this);
				
				VendorLicense("BrivovikAndCompany","BrivovikStatware","www.vendor.example","support@vendor.example",null);
            }
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Real-time mode redraws labels on the current bar at each update, so any label left
			// by an earlier update of this bar is removed first. Here offset still holds the
			// previous update's value, which is 0 in this mode.
			if(signalsInRealTime == true){
			RemoveDrawObject("Ltext" + (CurrentBar - offset));
			RemoveDrawObject("Stext" + (CurrentBar - offset));
			}
			
			// Zeroed on each update so a bar without a signal reads 0. runKEES may then write
			// index 0, or through [offset] the previous bar.
			keesEntry[0] = 0;
			keesStatus[0] = 0;
			
			// Each bar's OHLC and bar index go to the swing detector before its result is read, so
			// runBrivovikSwing sees this bar.
			mKSW.loadData((float)Open[0], (float)High[0], (float)Low[0], (float)Close[0], CurrentBar);
			
			if(init == false)
				init = true;
			
			//Initialize Variables
			hPeak = 0f;
			// Scratch swing values are cleared before runBrivovikSwing so nothing carries over
			// from the previous bar.
			SwingStartBar = 0f;
			endBar = 0.0f;
			start2Bar = 0.0f;
			startP = 0.0f;
			start2P = 0.0f;
			delLast = false;
			del2ndLast = false;
			SwingDelTag = 0;
			drawNew = false;
			
			needReCall = false;
			
			// When the detector reports, peakCode picks the pivots to store: 1 a low at StartBar,
			// -1 a high at StartBar, -2 a low at Start2Bar then a high at StartBar, 2 a high at
			// Start2Bar then a low at StartBar, 3 high-low-high at Start3Bar, Start2Bar and
			// StartBar, and -3 low-high-low at the same bars. The oldest pivot is stored first so
			// each list stays in bar order; any other code stores nothing.
			if(mKSW.runBrivovikSwing(CurrentBar) == true){
			
			lineOn = false;
			textOn = false;
			
			if(mKSW.peakCode == 1){
				//LOW
				int hh1 = mKSW.StartBar;
				int ll1 = mKSW.EndBar;
				float endP    = (float)(Low[mKSW.StartBar]);
				float startP0 = (float)(High[mKSW.EndBar]);
				
				// StoreLowSwing records the Low from StartBar bars ago under the absolute bar
				// CurrentBar - StartBar.
				StoreLowSwing(hh1);
				
			}
			//Right
			else if(mKSW.peakCode == -1){
				//HIGH
				int hh1 = mKSW.StartBar;
				int ll1 = mKSW.EndBar;
				float endP    = (float)(High[mKSW.StartBar]);
				float startP0 = (float)(Low[mKSW.EndBar]);
				
				// Mirror of the low case: the High from StartBar bars ago, stored by absolute bar.
				StoreHighSwing(hh1);
			}
			
			//Left Hooked
			else if(mKSW.peakCode == -2){
				
				//LOW
				int hh1 = mKSW.Start2Bar;
				int ll1 = mKSW.StartBar;
				float endP = (float)(Low[mKSW.Start2Bar]);
				float startP0 = (float)(High[mKSW.StartBar]);
				
				// Example: at CurrentBar 100 with Start2Bar 5 and StartBar 2, LowSwings gets
				// Low[5] as bar 95, and HighSwings then gets High[2] as bar 98.
				StoreLowSwing(hh1);
				
				//HIGH
				hh1 = mKSW.StartBar;
				ll1 = mKSW.EndBar;
				endP    = (float)(High[mKSW.StartBar]);
				startP0 = (float)(Low[mKSW.EndBar]);
				
				// The high is stored second because its bar is the newer one.
				StoreHighSwing(hh1);
				
			}
			//Right Hooked
			else if(mKSW.peakCode == 2){
				
				//HIGH
				int hh1 = mKSW.Start2Bar;
				int ll1 = mKSW.StartBar;
				float endP    = (float)(High[mKSW.Start2Bar]);
				float startP0 = (float)(Low[mKSW.StartBar]);
				
				// Same as the left hook with the sides swapped: the older high goes first, then
				// the low at StartBar.
				StoreHighSwing(hh1);
				
				//LOW
				hh1 = mKSW.StartBar;
				ll1 = mKSW.EndBar;
				endP    = (float)(Low[mKSW.StartBar]);
				startP0 = (float)(High[mKSW.EndBar]);
				
				StoreLowSwing(hh1);
			}
			
			//Left Double Hooked
			else if (mKSW.peakCode == 3)
			{
				//HIGH
				int hh1 = mKSW.Start3Bar;
				int hh2 = mKSW.Start2Bar;
				float endP    = (float)(High[mKSW.Start3Bar]);
				float startP0 = (float)(Low[mKSW.Start2Bar]);
				
				// Three alternating swings, the oldest at Start3Bar. Each store goes to its own
				// list, and that list skips a repeat of its last stored bar.
				StoreHighSwing(hh1);
				
				//LOW
				hh1 = mKSW.Start2Bar;
				int ll1 = mKSW.StartBar;
				endP = (float)(Low[mKSW.Start2Bar]);
				startP0 = (float)(High[mKSW.StartBar]);
				
				StoreLowSwing(hh1);
				
				//HIGH
				hh1 = mKSW.StartBar;
				ll1 = mKSW.EndBar;
				endP = (float)(High[mKSW.StartBar]);
				startP0 = (float)(Low[mKSW.EndBar]);
				
				StoreHighSwing(hh1);
			}
			
			//Right Double Hooked
			else if (mKSW.peakCode == -3)
			{
				//LOW
			 	int hh1 = mKSW.Start3Bar;
			 	int hh2 = mKSW.Start2Bar;
			 	float endP    = (float)(Low[mKSW.Start3Bar]);
			 	float startP0 = (float)(High[mKSW.Start2Bar]);
			 	
			 	// Mirror of the left double hook: low, high, low from oldest to newest.
			 	StoreLowSwing(hh1);
				
			 	//HIGH
			 	hh1 = mKSW.Start2Bar;
			 	int ll1 = mKSW.StartBar;
			 	endP = (float)(High[mKSW.Start2Bar]);
			 	startP0 = (float)(Low[mKSW.StartBar]);
			 	
			 	StoreHighSwing(hh1);
				
				//LOW
				hh1 = mKSW.StartBar;
				ll1 = mKSW.EndBar;
				endP = (float)(Low[mKSW.StartBar]);
				startP0 = (float)(High[mKSW.EndBar]);
				
				StoreLowSwing(hh1);
			}
			}
			
			//END SWINGS	
			
			//KEES PARTICULARS - start with run(s)
            
			Time[0].ToString("yyyyMMdd");
			// Bar date as an eight-digit year-month-day integer, passed to mKEES.loadData with
			// each bar.
			int day = Convert.ToInt32(Time[0].ToString("yyyyMMdd"));
			Time[0].ToShortTimeString();
			 
			// The KEES engine gets data only for bars after this date, so earlier bars never reach
			// mKEES. It numbers its bars from 1 at the first bar it gets.
			if(Time[0] > new DateTime(2016,07,20))	
			{
				// Example: if the first bar after the cutoff is CurrentBar 250, firstKeesBar
				// becomes 250 and that bar goes in as engine bar 1; CurrentBar 260 then goes in as
				// bar 11.
				if (firstKeesBar < 0)
					firstKeesBar = CurrentBar;
				mKEES.loadData((float)Open[0], (float)High[0], (float)Low[0], (float)Close[0], CurrentBar+1-firstKeesBar, day);
			}
			
				// Every per-bar flag is cleared on each update, whether or not the engine runs
				// below.
				upClose			= false;
				downClose 		= false;
				Lperm1			= false;
				Lperm2 			= false;
				Lperm3 			= false;
				Lbuy 			= false;
				hPeak 	 		= 0.0f;
				v81_Lenter 		= false;
				v81_Senter 		= false;
				Sperm1 			= false;
				Sperm2 			= false;
				Sperm3 			= false;
				Sbuy 			= false;
				lPeak 			= 0.0f;
				FXflag 	 		= 0.0f;
				isInitSig 		= false;
				tBSret 	 		= false;
				newbar 	 		= false;
			
			// Real-time mode evaluates and marks the current bar. Otherwise offset 1 asks mKEES
			// about the previous engine bar and places labels and new-bar dots one bar back.
			if(signalsInRealTime == true){
			offset 			 	= 0;
			}
			else{offset			= 1;}

				//chart 3 : permission and entry at close
				// The engine's number for this bar; 0 while it has no bar yet.
				int i = firstKeesBar < 0 ? 0 : CurrentBar + 1 - firstKeesBar;

				// True for a new engine bar, or on every update in real-time mode. Before the
				// cutoff i stays 0 and equals prevBarNum, so control falls to the else-if, whose i
				// - 3 > -1 test also fails, and nothing is evaluated.
				if(i > prevBarNum || signalsInRealTime == true) 
				{	
                    
					// Needs at least three engine bars. With firstKeesBar 250, the first run comes
					// at CurrentBar 252 (i = 3) and evaluates engine bar 2 when offset is 1.
					if((i - 3) > -1)
					{
						//run kees file
						if( (mKEES.kees(i - offset, 2, true)) )
						{ 
							// runKEES runs only when kees returns true. It sees mKEES.Newbar as
							// the previous update left it, because Newbar is set below only after
							// this call.
							this.runKEES();

							// DEBUG is false by default; when it is on, one CSV row is appended
							// per evaluated bar.
							if(DEBUG)
								this.OutputSignals(i - offset);
						}
                            
						//set the children on the new bar boolean
						//Must do AFTER kees run method (ORDER IS IMPORTANT!)
						mKEES.Newbar = true;
						
						// Records one code in mKEES.prevPermCode after each new-bar run: lperm1
						// gives 1, lperm2 gives 2, sperm1 gives -1, sperm2 gives -2, and anything
						// else gives 0. The checks run in this order, so a bar with both long and
						// short flags stores the long code, and lperm3 or sperm3 alone store 0.
						if(mKEES.lperm1){
							mKEES.prevPermCode = 1;
						}
						else if(mKEES.lperm2){
							mKEES.prevPermCode = 2;
						}
						else if(mKEES.sperm1){
							mKEES.prevPermCode = -1;
						}
						else if(mKEES.sperm2){
							mKEES.prevPermCode = -2;
						}else{
							mKEES.prevPermCode = 0;
						}
					}	
				}
				else if ((i-3) > -1)//real time
				{
					
					//<-To mark the bar immediately as we update in real time, Set the bar signal at the i-1 index which will be the 
					//same as the i index if it is the first update a new bar
					mKEES.kees(i, 2, false);
					//set the children on the new bar boolean
					//run kees file
					
					mKEES.Newbar = false;
					this.runKEES();
				}
				     
			    // Saved after both branches so the next update can tell whether the engine bar
			    // advanced.
			    prevBarNum = i;
		}
		
		/// <summary>
		/// Reads mKEES's flags for the evaluated bar and produces output in two parts. The label
		/// part runs on lSIG_81 or sSIG_81: it records the key swing and draws a warning, first
		/// class or second class label, setting keesEntry to 1, 3 or 2 (negated for shorts). The
		/// dot part runs when Dots is on: it writes the bar midpoint into one of the eight plots,
		/// sets keesStatus and resets the other seven plots at that bar.
		/// </summary>
		private void runKEES()
		{
			//ADDED
			double trueRange = 0;
			// True range over three bars: the highest of High[0], High[1] and Close[2] minus the
			// lowest of Low[0], Low[1] and Close[2]. Example: highs 105 and 103, Close[2] 101 and
			// lows 100 and 99 give 105 - 99 = 6, so a label sits 1.5 below or above the bar.
			// Before bar 3 the range stays 0 and labels touch the bar.
			if(CurrentBar >= 3){
			trueRange = Math.Max(High[1], Math.Max(High[0], Close[2])) - Math.Min(Low[1], Math.Min(Low[0], Close[2]));
			}
			//END
			
			Time[0].ToString("yyyyMMdd");
			Time[0].ToShortTimeString();
			
			// The result is discarded. It reads Close[10], so it waits for the eleventh bar.
			if (CurrentBar >= 10)
				computeAverage(computeTrueRangeOver10Bars());
			
			//LongEntries /////////////////////////////////////////////////////////////////////////////////////////////
            if (mKEES.lSIG_81)
            {
                // The newest low swing becomes a key swing unless it is already the last one
                // recorded.
                int startIndex = LowSwings.Count - 1;
                if (LowKeySwings.Count > 0)
                {
                    // Compares both price and bar number, so a repeated lSIG_81 on the same swing
                    // adds nothing.
                    if ((LowKeySwings[LowKeySwings.Count - 1].price != LowSwings[startIndex].price) ||
                        (LowKeySwings[LowKeySwings.Count - 1].barnumber != LowSwings[startIndex].barnumber))
                    {
                        LowKeySwings.Add(LowSwings[startIndex]);
                    }
                }
                else
                    LowKeySwings.Add(LowSwings[startIndex]);

                // With two or fewer key swings nothing is drawn yet, though the key list still
                // grows.
                if (LowKeySwings.Count > 2)
                {
                    // Tag and x position both use offset, so the label lands on the evaluated bar:
                    // normally the previous bar, or the current one in real-time mode.
                    tag = "Ltext" + (CurrentBar - offset);
                    bool isAutoScale = true;
                    int k = offset;
                    plotText = "L";
                    //do the picking
                    SimpleFont myFontL = new SimpleFont("Arial", LongTextSize);
                    // The text sits a quarter of the three-bar true range below the labeled bar's
                    // low.
                    double textY = Low[offset] - trueRange / 4;
                    Brush backC = Brushes.Transparent;
                    TextAlignment ta = new TextAlignment();
                    ta = TextAlignment.Center;
                    int signOffSet = 0;

                    ///////////
                    //long picker, long picker, first class signals are for derived extremes (3rd class) and observed extremes (1st class)
                    //second class entries are for all swings
                    /////////////////
                    //if not first then add another extreme !!
                    if (!(isFirstLongSignal(LowSwings, 4, 1, 1)) && !(isFirstLongSignal(LowKeySwings, 2, 1, 1)))
                    {
                        // Reached only when the newest low is above at least one of the four lows
                        // before it in LowSwings and above at least one of the two key lows before
                        // it. A new lowest low in either list, or too short a history (fewer than
                        // six swings or four key swings), sends control to the warning branch, so
                        // with exactly three key swings every label is a warning.
                        plotText = "L";
                        // If lperm1 and lperm2 or lperm3 are set together, both blocks draw with
                        // the same tag. The second class label then replaces the first and
                        // keesEntry ends at 2, and both alerts may fire.
                        if (mKEES.lperm1)
                        {
                            Draw.Text(this, tag, isAutoScale, plotText, k, textY, signOffSet, firstLongTextColor,
                                myFontL, ta, backC, backC, 10);
                            keesEntry[0] = 3;
                            this.throwAlert(KEES_Signal.FirstClassLong, "KEES 1st Class Long Signal");
                        }
                        if (mKEES.lperm2 || mKEES.lperm3)
                        {
                            Draw.Text(this, tag, isAutoScale, plotText, k, textY, signOffSet, secondLongTextColor,
                                myFontL, ta, backC, backC, 10);
                            keesEntry[0] = 2;
                            this.throwAlert(KEES_Signal.SecondClassLong, "KEES 2nd Class Long Signal");
                        }
                    }
                    else//warnings
                    {
                        plotText = "L";
                        // Any long flag gives a warning label and keesEntry 1. With no flag set,
                        // no label appears, though the key swing was still recorded.
                        if (mKEES.lperm1 || mKEES.lperm2 || mKEES.lperm3)//graph warnings
                        {
                            Draw.Text(this, tag, isAutoScale, plotText, k, textY, signOffSet, firstLongEntryTextColor,
                                myFontL, ta, backC, backC, 10);
                            keesEntry[0] = 1;
                            this.throwAlert(KEES_Signal.WarningLong, "KEES Warning Long Signal");
                        }
                            
                    }

                }
            }
			
			//ShortEntries ///////////////////////////////////////////////////////////////////////////
			if (mKEES.sSIG_81)
			{
                // Mirror of the long side, working on HighSwings and HighKeySwings.
                int startIndex = HighSwings.Count - 1;
                if (HighKeySwings.Count > 0)
                {
                    if ((HighKeySwings[HighKeySwings.Count - 1].price != HighSwings[startIndex].price) ||
                        (HighKeySwings[HighKeySwings.Count - 1].barnumber != HighSwings[startIndex].barnumber))
                    {
                        HighKeySwings.Add(HighSwings[startIndex]);
                    }
                }
                else
                    HighKeySwings.Add(HighSwings[startIndex]);
						
						if(HighKeySwings.Count > 2)
                        {
							tag = "Stext" + (CurrentBar - offset);
							bool isAutoScale = true;
							int k = offset;
							plotText = "S";
							SimpleFont myFontS = new SimpleFont("Arial", ShortTextSize);
							// The text sits a quarter of the true range above the labeled bar's
							// high.
							double textY = High[offset] + trueRange / 4;
							Brush backC = Brushes.Transparent;
							TextAlignment tas = new TextAlignment();
							tas = TextAlignment.Center;
							int signOffSet = 0;
							//if not first then add another extreme !!
							if(!(isFirstShortSignal(HighSwings, 4, 1, 1)) && !(isFirstShortSignal(HighKeySwings, 2, 1, 1)))
                            {
									//extra work to see if warning
										plotText = "S";
										// Class branch for shorts, reached when the newest high is
										// below at least one of the four highs and one of the two
										// key highs before it. sperm1 gives keesEntry -3, and
										// sperm2 or sperm3 give -2, which wins when both hold.
										if (mKEES.sperm1)
										{
											Draw.Text(this, tag, isAutoScale, plotText, k, textY, signOffSet, firstShortTextColor,
												myFontS, tas, backC, backC, 10);
                                            keesEntry[0] = -3;
                                            this.throwAlert(KEES_Signal.FirstClassShort, "KEES 1st Class Short Signal");
										}
										if(mKEES.sperm2 || mKEES.sperm3)
                                        {
											Draw.Text(this, tag, isAutoScale, plotText, k, textY, signOffSet, secondShortTextColor,
												myFontS, tas, backC, backC, 10);
                                            keesEntry[0] = -2;
                                            this.throwAlert(KEES_Signal.SecondClassShort, "KEES 2nd Class Short Signal");
                                        }
							}
							else//warnings
                            {

                                    plotText = "S";
										// Warning short label, with keesEntry -1.
										if (mKEES.sperm1 || mKEES.sperm2 || mKEES.sperm3)
										{
											Draw.Text(this, tag, isAutoScale, plotText, k, textY, signOffSet, firstShortEntryTextColor,
												myFontS, tas, backC, backC, 10);
                                            keesEntry[0] = -1;
                                            this.throwAlert(KEES_Signal.WarningShort, "KEES Warning Short Signal");
								        }
                            }	
						}
			}
			
			//LongsOn
			if (dots)
			{
				// keesStatus codes for long dots are 4 for L1Ent, 3 for L1, 2 for L2Ent and 1 for
				// L2; the Ent plots also need UpC and lbuy.
				if (mKEES.lperm1 || mKEES.lperm2 || mKEES.lperm3)
				{
					//plot condition 1
					if (mKEES.lperm1)
					{
						//entry condition and plot... partial line/dot type
						if (mKEES.UpC && mKEES.lbuy)
						{
							// Newbar true writes at [offset], the evaluated bar; false, on the
							// intrabar path, writes on the current bar.
							if (mKEES.Newbar)
							{
								// Midpoint of the bar: High 105 and Low 99 give 102.
								L1Ent[offset] = computeMedian(offset);
								keesStatus[offset] = 4;
								//clean up
								L1.Reset(offset);
								// Resetting the other seven plots at the same index keeps one dot
								// per bar, even when an earlier update on that bar set a different
								// plot.
								L2Ent.Reset(offset);
								L2.Reset(offset);
								S1.Reset(offset);
								S2.Reset(offset);
								S1Ent.Reset(offset);
								S2Ent.Reset(offset);
							}//must keep the new value away from current bar
							else
							{
								L1Ent[0] = computeMedianOnCurrentBar();
								keesStatus[0] = 4;
								L1.Reset();
								L2Ent.Reset();
								L2.Reset();
								S1.Reset();
								S2.Reset();
								S1Ent.Reset();
								S2Ent.Reset();
							}
						}
						else
						{ //plot... partial line/dot type allow
							if (mKEES.Newbar)
							{
								L1[offset] = computeMedian(offset);
								keesStatus[offset] = 3;
								L1Ent.Reset(offset);
								L2Ent.Reset(offset);
								L2.Reset(offset);
								S1.Reset(offset);
								S2.Reset(offset);
								S1Ent.Reset(offset);
								S2Ent.Reset(offset);
							}
							else
							{
								L1[0] = computeMedianOnCurrentBar();//median value
								keesStatus[0] = 3;

								//clean up
								L1Ent.Reset();
								L2Ent.Reset();
								L2.Reset();
								S1.Reset();
								S2.Reset();
								S1Ent.Reset();
								S2Ent.Reset();
							}
						}

					}
					
					// Runs after the lperm1 block, so when both hold, the second class dot resets
					// the first class one and keesStatus ends at 2 or 1.
					if (mKEES.lperm2 || mKEES.lperm3)
					{
						//entry condition and plot... partial line/dot type
						if (mKEES.UpC && mKEES.lbuy)
						{
							if (mKEES.Newbar)
							{
								L2Ent[offset] = computeMedian(offset);
								keesStatus[offset] = 2;
								//clean up
								L1Ent.Reset(offset);
								L1.Reset(offset);
								L2.Reset(offset);
								S1.Reset(offset);
								S2.Reset(offset);
								S1Ent.Reset(offset);
								S2Ent.Reset(offset);
							}
							else
							{
								L2Ent[0] = computeMedianOnCurrentBar();//median value
								keesStatus[0] = 2;
								//clean up
								L1Ent.Reset();
								L1.Reset();
								L2.Reset();
								S1.Reset();
								S2.Reset();
								S1Ent.Reset();
								S2Ent.Reset();
							}
						}
						else
						{  
							//plot... partial line/dot type allow
							if (mKEES.Newbar)
							{
								L2[offset] = computeMedian(offset);
								keesStatus[offset] = 1;
								//clean up
								L1Ent.Reset(offset);
								L1.Reset(offset);
								L2Ent.Reset(offset);
								S1.Reset(offset);
								S2.Reset(offset);
								S1Ent.Reset(offset);
								S2Ent.Reset(offset);
							}
							else
							{
								L2[0] = computeMedianOnCurrentBar(); //median value
								keesStatus[0] = 1;
								//clean up
								L1Ent.Reset();
								L1.Reset();
								L2Ent.Reset();
								S1.Reset();
								S2.Reset();
								S1Ent.Reset();
								S2Ent.Reset();
							}
						}
					}
					// Any long flag ends the method here, so shorts get no dots on a bar that also
					// has a long flag.
					return;
				}
				
			}
			//ShortsOn
			if (dots)
			{
                // Short codes are the negatives: -4 for S1Ent, -3 for S1, -2 for S2Ent and -1 for
                // S2; the Ent plots also need DownC and sbuy.
                if (mKEES.sperm1 || mKEES.sperm2 || mKEES.sperm3)
				{
					if (mKEES.sperm1)
					{
						//entry condition and plot... partial line/dot type
						if (mKEES.DownC && mKEES.sbuy)
						{
                            if (mKEES.Newbar)
                            {
                                S1Ent[offset] = computeMedian(offset);
								keesStatus[offset] = -4;
								//clean up
								L1Ent.Reset(offset);
								L1.Reset(offset);
								L2Ent.Reset(offset);
								S1.Reset(offset);
								S2.Reset(offset);
								L2.Reset(offset);
								S2Ent.Reset(offset);
							}
							else
							{
                                // computeMedian(0) gives the same value as
                                // computeMedianOnCurrentBar.
                                S1Ent[0] = computeMedian(0);
								keesStatus[0] = -4;

								//clean up
								L1Ent.Reset();
								L1.Reset();
								L2Ent.Reset();
								S1.Reset();
								S2.Reset();
								L2.Reset();
								S2Ent.Reset();
							}
						}
						else
						{
							//plot... partial line/dot type allow
                                if (mKEES.Newbar)
                                {
                                    S1[offset] = computeMedian(offset);
									keesStatus[offset] = -3;
									//clean up
									L1Ent.Reset(offset);
									L1.Reset(offset);
									L2Ent.Reset(offset);
									S1Ent.Reset(offset);
									S2.Reset(offset);
									L2.Reset(offset);
									S2Ent.Reset(offset);
								}
								else
                                {
                                    S1[0] = computeMedian(0);
                                    keesStatus[0] = -3;
									//clean up
									L1Ent.Reset();
									L1.Reset();
									L2Ent.Reset();
									S1Ent.Reset();
									S2.Reset();
									L2.Reset();
									S2Ent.Reset();
								}

						}

					}
					
					// As on the long side, this block runs last and wins when sperm1 holds
					// together with sperm2 or sperm3.
					if (mKEES.sperm2 || mKEES.sperm3)
					{
						//entry condition and plot... partial line/dot type
						if (mKEES.DownC && mKEES.sbuy)
						{
                            if (mKEES.Newbar)
                            {
                                S2Ent[offset] = computeMedian(offset);
								keesStatus[offset] = -2;
								//clean up
								L1Ent.Reset(offset);
								L1.Reset(offset);
								L2Ent.Reset(offset);
								S1.Reset(offset);
								S2.Reset(offset);
								L2.Reset(offset);
								S1Ent.Reset(offset);
							}
							else
							{
                                S2Ent[0] = computeMedian(0);
								keesStatus[0] = -2;
								//clean up
								L1Ent.Reset();
								L1.Reset();
								L2Ent.Reset();
								S1.Reset();
								S2.Reset();
								L2.Reset();
								S1Ent.Reset();
							}
						}
						else
						{  
							//plot... partial line/dot type allow
                                if (mKEES.Newbar)
                                {
                                    S2[offset] = computeMedian(offset);
									keesStatus[offset] = -1;
									//clean up
									L1Ent.Reset(offset);
									L1.Reset(offset);
									L2Ent.Reset(offset);
									S1.Reset(offset);
									S2Ent.Reset(offset);
									L2.Reset(offset);
									S1Ent.Reset(offset);
								}
								else
								{
                                    S2[0] = computeMedian(0);
									keesStatus[0] = -1;
									//clean up
									L1Ent.Reset();
									L1.Reset();
									L2Ent.Reset();
									S1.Reset();
									S2Ent.Reset();
									L2.Reset();
									S1Ent.Reset();
								}
						}

                    }
				}
			}
        }
        
        /// <summary>
        /// Writes one CSV row of mKEES's flags for the evaluated bar to a file for this chart.
        /// </summary>
        private void OutputSignals(int barNum)
		{
			string outputSig = "";
			//for usage specifically with FXRule 1 & watching FX doing nothing.
			string fileName = @"C:\NT_KEES_V99_V94D_Signals_";
			// The file name holds the instrument name, period value and period type, so each chart
			// series gets its own file.
			fileName = fileName + Instrument.FullName + "_" + BarsPeriod.Value + "_" + BarsPeriod.BarsPeriodType + ".csv";
			
			//Append data rows:
			if(barNum == 43){ //first bar pattern occurs... or first close outside
			outputSig = "barNum,open,high,low,close,upC,downC,Lperm1,Lperm2,Lperm3,Lbuy,hPeak,LSIG_81,Sperm1,Sperm2,Sperm3,Sbuy,lPeak,SSIG_81,fxRet,isInitSig,tBSret,newbar,prevPermCode\r\n";		
			}
			// The prices are those of the bar one back, which matches i - offset when offset is 1.
			outputSig = outputSig + barNum + "," + Open[1] + "," + High[1] + "," + Low[1] + "," + Close[1] + "," + mKEES.UpC + "," + mKEES.DownC + "," 
			+ mKEES.lperm1 + "," + mKEES.lperm2 + "," + mKEES.lperm3 + "," + mKEES.lbuy + "," + mKEES.HPeak + "," + mKEES.lSIG_81 + "," + mKEES.sperm1 + "," + mKEES.sperm2 + "," + mKEES.sperm3 + "," 
			+ mKEES.sbuy + "," + mKEES.LPeak + "," + mKEES.sSIG_81 + "," + mKEES.FxRet + "," + mKEES.IsInitSig + "," + mKEES.TBSret + "," + mKEES.Newbar + "," + mKEES.prevPermCode + "\r\n";//1st round completed
			
			// AppendAllText creates the file if needed and adds to its end, so rows build up
			// across runs.
			File.AppendAllText(fileName,outputSig);
		}

        ////////////////////////////////////////////////

        private void throwAlert(KEES_Signal signal, string msg)
        {
            //long warining
            if (WarningLongAlert && signal == KEES_Signal.WarningLong)
            {
                // Each signal type checks only its own toggle. The message also serves as the
                // alert id, the sound is the chosen file in the install folder's sounds directory,
                // and the alert text uses the same brush as the matching label.
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + WarningLongSound, AlertResetSeconds,
                    Brushes.Black, firstLongEntryTextColor);
            }

            //long class1
            if (FirstClassLongAlert && signal == KEES_Signal.FirstClassLong)
            {
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + FirstClassLongSound, AlertResetSeconds,
                    Brushes.Black, firstLongTextColor);
            }

            //long class2
            if (SecondClassLongAlert && signal == KEES_Signal.SecondClassLong)
            {
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + SecondClassLongSound, AlertResetSeconds,
                    Brushes.Black, secondLongTextColor);
            }

            //short warning
            if (WarningShortAlert && signal == KEES_Signal.WarningShort)
            {
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + WarningShortSound, AlertResetSeconds,
                    Brushes.Black, firstShortEntryTextColor);
            }

            //short class1
            if (FirstClassShortAlert && signal == KEES_Signal.FirstClassShort)
            {
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + FirstClassShortSound, AlertResetSeconds,
                    Brushes.Black, firstShortTextColor);
            }

            //short class2
            if (SecondClassShortAlert && signal == KEES_Signal.SecondClassShort)
            {
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + SecondClassShortSound, AlertResetSeconds,
                    Brushes.Black, secondShortTextColor);
            }
        }
        /////////////////////////////////////////////////

        private double[] computeTrueRangeOver10Bars()
        {
            // Ten per-bar true ranges, newest first: TR[i] is the larger of High[i] and the
            // previous close, minus the smaller of Low[i] and that close, so i = 9 reads
            // Close[10]. Example: High 105, Low 100 and a previous close of 98 give 7.
            double[] TR = new double[10];

            for(int i = 0; i < 10;i++){
            TR[i] = Math.Max(High[i], Close[i + 1]) - Math.Min(Low[i], Close[i + 1]);
            }
            return TR;
        }

        /// <summary>
        /// Arithmetic mean. An empty array gives 0.0 / 0, which is NaN rather than an exception.
        /// </summary>
        private double computeAverage(double[] values)
        {
            int valuesLength = 0;
            double total = 0;
            foreach(double x in values){
            total += x;
            valuesLength++;
            }
            total = total / (valuesLength);
            return total;
        }

        /// <summary>
        /// Midpoint of the current bar; the same value as computeMedian(0).
        /// </summary>
        private double computeMedianOnCurrentBar()
        {
            return (High[0] + Low[0]) / 2;
        }
        private double computeMedian(int barsago)
        {
            return (High[barsago] + Low[barsago]) / 2;
        }

        /// <summary>
        /// Stores swing points by absolute bar number (CurrentBar-barsAgo). A swing on the same bar
        /// as the last one stored is skipped, so a detector that reports the same swing twice adds
        /// nothing.
        /// </summary>
        private void StoreHighSwing(int barsAgo)
        {
            // Duplicates are judged by absolute bar number only, so a later report of a different
            // price on the same bar is dropped.
            if(HighSwings.Count > 0){
            if(HighSwings[HighSwings.Count - 1].barnumber != (CurrentBar - barsAgo)){
            // Example: at CurrentBar 120 with barsAgo 3, High[3] is stored as bar 117.
            HighSwings.Add(new LanraRen.KeesSwing(High[barsAgo], CurrentBar - barsAgo));
            }
            }
            else
            HighSwings.Add(new LanraRen.KeesSwing(High[barsAgo], CurrentBar - barsAgo));
        }

        /// <summary>
        /// Mirror of StoreHighSwing for lows.
        /// </summary>
        private void StoreLowSwing(int barsAgo)
        {
            if(LowSwings.Count > 0){
            if(LowSwings[LowSwings.Count - 1].barnumber != (CurrentBar - barsAgo)){
            LowSwings.Add(new LanraRen.KeesSwing(Low[barsAgo], CurrentBar - barsAgo));
            }
            }
            else
            LowSwings.Add(new LanraRen.KeesSwing(Low[barsAgo], CurrentBar - barsAgo));
        }

        /// <summary>
        /// Highest price among the swings before the newest one. It starts at Count - 2 and walks
        /// back NumSwingsBack entries, or down to index 0 when the list holds NumSwingsBack or
        /// fewer. Example: Count 6 with NumSwingsBack 3 scans indexes 4, 3 and 2, and Count 3 scans
        /// 1 and 0.
        /// </summary>
        private double FindMaxSwing(List<LanraRen.KeesSwing> swings, int NumSwingsBack, int startBarNumber)
        {
        double hi;
        int idxBackOffByOne = 2;
        hi = swings[swings.Count - idxBackOffByOne].price;
        if(swings.Count > NumSwingsBack){
        for(int k = (swings.Count - idxBackOffByOne); k > (swings.Count - (idxBackOffByOne+ NumSwingsBack)); k--){
        if(swings[k].price > hi)hi = swings[k].price;
        }
        }else{
        for(int k = (swings.Count - idxBackOffByOne); k >= 0; k--){
        if(swings[k].price > hi)hi = swings[k].price;
        }
        }
        return hi;
        }

        /// <summary>
        /// Mirror of FindMaxSwing that returns the lowest price.
        /// </summary>
        private double FindMinSwing(List<LanraRen.KeesSwing> swings, int NumSwingsBack, int startBarNumber)
        {
        double lo;
        int idxBackOffByOne = 2;
        lo = swings[swings.Count - idxBackOffByOne].price;
        if(swings.Count > NumSwingsBack){
        for(int k = (swings.Count - idxBackOffByOne); k > (swings.Count - (NumSwingsBack + idxBackOffByOne)); k--){
        if(swings[k].price < lo)lo = swings[k].price;
        }
        }else{
        for(int k = (swings.Count - idxBackOffByOne); k >= 0; k--){
        if(swings[k].price < lo)lo = swings[k].price;
        }
        }
        return lo;
        }

        /// <summary>
        /// Returns true unless the newest swing is above at least MinNumSwings of the NumSwingsBack
        /// swings scanned from index Count - 1 - StartingIndex downward. Callers pass StartingIndex
        /// 1 and MinNumSwings 1, so one lower swing just before the newest is enough for false. Too
        /// short a list returns true.
        /// </summary>
        private bool isFirstLongSignal(List<LanraRen.KeesSwing> swings, int NumSwingsBack, int StartingIndex, int MinNumSwings)
        {
        int StartIdx = swings.Count - 1 - StartingIndex;
        int lowerSwings = 0;

        // All-zero arguments return false at once.
        if(NumSwingsBack == 0 && StartingIndex == 0 && MinNumSwings == 0){
        return false;
        }

        //at beginning of data could have out of index error or some extremes cannot be detected, therefore return true
        if(StartIdx < 0 || StartIdx - NumSwingsBack < 0)
        return true;

        // Example: Count 6, StartingIndex 1 and NumSwingsBack 4 give StartIdx 4 and compare
        // indexes 4, 3, 2 and 1 with index 5; index 0 is not checked.
        for(int k = StartIdx; k > (StartIdx - NumSwingsBack); k--){
        if(swings[swings.Count - 1].price > swings[k].price)lowerSwings++;
        }
        //if a extreme found then return false
        if(lowerSwings >= MinNumSwings)return false;

        //if not then return true
        return true;
        }

        /// <summary>
        /// Mirror: returns true unless the newest swing is below at least MinNumSwings of the
        /// swings scanned.
        /// </summary>
        private bool isFirstShortSignal(List<LanraRen.KeesSwing> swings, int NumSwingsBack, int StartingIndex, int MinNumSwings)
        {
        int StartIdx = swings.Count - 1 - StartingIndex;
        int higherSwings = 0;

        if(NumSwingsBack == 0 && StartingIndex == 0 && MinNumSwings == 0){
        return false;
        }

        //at beginning of data could have out of index error or some extremes cannot be detected, therefore return true
        if(StartIdx < 0 || StartIdx - NumSwingsBack < 0)
        return true;

        for(int k = StartIdx; k > (StartIdx - NumSwingsBack); k--){
        if(swings[swings.Count - 1].price < swings[k].price)higherSwings++;
        }
        //if a extreme found then return false
        if(higherSwings >= MinNumSwings)return false;

        //if not then return true
        return true;
        }
        #region Properties

        #region Primary Input
        /// <summary>
        /// NinjaScriptProperty makes Dots a parameter of the generated KEES(...) factory and part
        /// of its cache match; the same applies to Length, Multiplier, OutsideReversals,
        /// OutsideSames and SignalsInRealTime.
        /// </summary>
        [NinjaScriptPropertyAttribute]
		[Description("Toggle Permission and Entry Dots.")]
		[Category("Parameters")]
		public bool Dots
		{
			get { return dots; }
			set { dots = value; }
		}
        #endregion
        [NinjaScriptPropertyAttribute]
        [Category("Parameters")]
        [Description("Length value for internal Permission Stochastic")]
        public int Length
        {
            get { return length; }
            set { length = value; }
        }
        

        #region Adv Input

        [NinjaScriptPropertyAttribute]
		[Category("Parameters")]
		[Description("Multiplier value for the internal permission stochastic")]
		public int Multiplier
		{
			get { return multiplier; }
			set { multiplier = value; }
		}

		[NinjaScriptPropertyAttribute]
		[Description("Consider outside bars in the reverse direction")]
		[Category("Parameters")]
		public bool OutsideReversals
		{
			get { return OutsideReversalOn; }
			set { OutsideReversalOn = value; }
		}

		[NinjaScriptPropertyAttribute]
		[Description("Consider outside bars in the samedirection")]
		[Category("Parameters")]
		public bool OutsideSames
		{
			get { return OutsideSameOn; }
			set { OutsideSameOn = value; }
		}

        //v9.9
        [Description("Signals in Real Time")]
        [NinjaScriptPropertyAttribute]
        [Category("Parameters")]
        public bool SignalsInRealTime
        {
            get { return signalsInRealTime; }
            set { signalsInRealTime = value; }
        }
        #endregion
        /// <summary>
        /// Without NinjaScriptProperty, this size isn't part of the factory signature or the cache
        /// match.
        /// </summary>
        [Description("Size Setting for Long positions")]
        [Category("Text Sizes and Colors")]
        public int LongTextSize 
        { 
            get { return longTextSize;}
            set { longTextSize = value;}
        }

        /// <summary>
        /// The brush itself is XmlIgnore'd; the hidden string twin below carries the color through
        /// serialization.
        /// </summary>
        [Description("Color Setting for text First Class Long positions")]
        [Category("Text Sizes and Colors")]
        [XmlIgnore]
        public System.Windows.Media.Brush FirstClassLongColor
        {
            get { return firstLongTextColor; }
            set { firstLongTextColor = value; }
        }
        /// <summary>
        /// Converts the brush to and from a string for saving; Browsable(false) hides it from the
        /// property grid.
        /// </summary>
        [Browsable(false)]
        public string FirstClassLongColorSerialize
        {
            get { return NinjaTrader.Gui.Serialize.BrushToString(firstLongTextColor); }
            set { firstLongTextColor = NinjaTrader.Gui.Serialize.StringToBrush(value); }
        }



        [Description("Color Setting for text Second Class Long positions")]
        [Category("Text Sizes and Colors")]
        [XmlIgnore]
        public System.Windows.Media.Brush SecondClassLongColor
        {
            get { return secondLongTextColor; }
            set { secondLongTextColor = value; }
        }
        [Browsable(false)]
        public string SecondClassLongColorSerialize
        {
            get { return NinjaTrader.Gui.Serialize.BrushToString(secondLongTextColor); }
            set { secondLongTextColor = NinjaTrader.Gui.Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Backs firstLongEntryTextColor, the color of warning long labels and warning long alerts.
        /// </summary>
        [Description("Color Setting for text Second Class Long positions")]
        [Category("Text Sizes and Colors")]
        [XmlIgnore]
        public System.Windows.Media.Brush WarningLongColor
        {
            get { return firstLongEntryTextColor; }
            set { firstLongEntryTextColor = value; }
        }
        [Browsable(false)]
        public string WarningLongColorSerialize
        {
            get { return NinjaTrader.Gui.Serialize.BrushToString(firstLongEntryTextColor); }
            set { firstLongEntryTextColor = NinjaTrader.Gui.Serialize.StringToBrush(value); }
        }

        //short
        [Description("Size Setting for Short positions")]
        [Category("Text Sizes and Colors")]
        public int ShortTextSize
        {
            get { return shortTextSize;}
            set { shortTextSize = value;}
        }


        [Description("Color Setting for First Class Short positions")]
        [Category("Text Sizes and Colors")]
        [XmlIgnore]
        public System.Windows.Media.Brush FirstClassShortColor
        {
            get { return firstShortTextColor; }
            set { firstShortTextColor = value; }
        }
        [Browsable(false)]
        public string FirstClassShortColorSerialize
        {
            get { return NinjaTrader.Gui.Serialize.BrushToString(firstShortTextColor); }
            set { firstShortTextColor = NinjaTrader.Gui.Serialize.StringToBrush(value); }
        }

        [Description("Color Setting for Second Class Short Positions")]
        [Category("Text Sizes and Colors")]
        [XmlIgnore]
        public System.Windows.Media.Brush SecondClassShortColor
        {
            get { return secondShortTextColor; }
            set { secondShortTextColor = value; }
        }
        [Browsable(false)]
        public string SecondClassShortColorSerialize
        {
            get { return NinjaTrader.Gui.Serialize.BrushToString(secondShortTextColor); }
            set { secondShortTextColor = NinjaTrader.Gui.Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Backs firstShortEntryTextColor, the color of warning short labels and warning short
        /// alerts.
        /// </summary>
        [Description("Color Setting for Second Class Short Positions")]
        [Category("Text Sizes and Colors")]
        [XmlIgnore]
        public System.Windows.Media.Brush WarningShortColor
        {
            get { return firstShortEntryTextColor; }
            set { firstShortEntryTextColor = value; }
        }
        [Browsable(false)]
        public string WarningShortColorSerialize
        {
            get { return NinjaTrader.Gui.Serialize.BrushToString(firstShortEntryTextColor); }
            set { firstShortEntryTextColor = NinjaTrader.Gui.Serialize.StringToBrush(value); }
        }
       #endregion


        #region Properties Plots

        /// <summary>
        /// Plot accessor for Values[0], which matches the first AddPlot call.
        /// </summary>
        [Browsable(false)]	
		[XmlIgnore()]
		public Series<double> L1Ent
        {
            get { return Values[0]; }
        }

		[Browsable(false)]	
		[XmlIgnore()]
		public Series<double> L1
        {
            get { return Values[1]; }
        }

		[Browsable(false)]	
		[XmlIgnore()]
		public Series<double> L2Ent
        {
            get { return Values[2]; }
        }

		[Browsable(false)]	
		[XmlIgnore()]
		public Series<double> L2
        {
            get { return Values[3]; }
        }

		[Browsable(false)]	
		[XmlIgnore()]
		public Series<double> S1Ent
        {
            get { return Values[4]; }
        }

		[Browsable(false)]	
		[XmlIgnore()]
		public Series<double> S1
        {
            get { return Values[5]; }
        }

		[Browsable(false)]
		[XmlIgnore()]
		public Series<double> S2Ent
		{
		    get { return Values[6]; }
		}
		
		[Browsable(false)]
		[XmlIgnore()]
		public Series<double> S2
		{
		    get { return Values[7]; }
		}
        
        /// <summary>
        /// Label code per bar: 3, 2 and 1 for first class, second class and warning long labels,
        /// their negatives for shorts, and 0 otherwise. It is written at the current bar even when
        /// the label sits one bar back.
        /// </summary>
        [Browsable(false)]		
		[XmlIgnore()]
		public Series<double> KeesEntry
		{
		    get { return keesEntry; }
        }

        /// <summary>
        /// Dot code per bar: 4 to 1 for long dots and -4 to -1 for short dots. It is written at the
        /// same index as the dot, so normally on the previous bar.
        /// </summary>
        [Browsable(false)]		
		[XmlIgnore()]
		public Series<double> KeesStatus
		{
		    get { return keesStatus; }
		}
		#endregion

        #region Alert 

        /// <summary>Alerts Category///////////////////////////////////////////////////////////////////////////////////////
        /// 
        /// </summary>
        /// 
        [Display(ResourceType = typeof(Custom.Resource), Name = "Warning Long", GroupName = "Alerts", Order = 0)]
        public bool WarningLongAlert { get; set; }

        /// <summary>
        /// Display places each toggle and sound under Alerts in Order sequence; the sound is a file
        /// name that throwAlert resolves.
        /// </summary>
        [Display(ResourceType = typeof(Custom.Resource), Name = "Warning Long Sound", GroupName = "Alerts", Order = 1)]
        public string WarningLongSound { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "1st Class Long", GroupName = "Alerts", Order = 2)]
        public bool FirstClassLongAlert { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "1st Class Long Sound", GroupName = "Alerts", Order = 3)]
        public string FirstClassLongSound { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "2nd Class Long", GroupName = "Alerts", Order = 4)]
        public bool SecondClassLongAlert { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "2nd Class Long Sound", GroupName = "Alerts", Order = 5)]
        public string SecondClassLongSound { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "Warning Short", GroupName = "Alerts", Order = 6)]
        public bool WarningShortAlert { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "Warning Short Sound", GroupName = "Alerts", Order = 7)]
        public string WarningShortSound { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "1st Class Short", GroupName = "Alerts", Order = 8)]
        public bool FirstClassShortAlert { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "1st Class Short Sound", GroupName = "Alerts", Order = 9)]
        public string FirstClassShortSound { get; set; }


        [Display(ResourceType = typeof(Custom.Resource), Name = "2nd Class Short", GroupName = "Alerts", Order = 10)]
        public bool SecondClassShortAlert { get; set; }

        [Display(ResourceType = typeof(Custom.Resource), Name = "2nd Class Short Sound", GroupName = "Alerts", Order = 11)]
        public string SecondClassShortSound { get; set; }

        /// <summary>
        /// Passed to every Alert call.
        /// </summary>
        [Display(ResourceType = typeof(Custom.Resource), Name = "Priority Level", GroupName = "Alerts", Order = 12)]
        public Priority AlertPriority { get; set; }
        
        [Display(ResourceType = typeof(Custom.Resource), Name = "Alert Reset Seconds", GroupName = "Alerts", Order = 13)]
        public int AlertResetSeconds { get; set; }

        #endregion

        /// <summary>
        /// One value per alert toggle; throwAlert matches each value to its toggle, sound and
        /// color.
        /// </summary>
        public enum KEES_Signal {

            WarningLong, FirstClassLong, SecondClassLong, WarningShort, FirstClassShort, SecondClassShort

        }
    }
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		/// <summary>
		/// Holds instances created through the factory below, which are reused when the parameters
		/// and input match.
		/// </summary>
		private BrivovikStatware.KEES[] cacheKEES;
		public BrivovikStatware.KEES KEES(bool dots, int length, int multiplier, bool outsideReversals, bool outsideSames, bool signalsInRealTime)
		{
			// Uses the default Input series.
			return KEES(Input, dots, length, multiplier, outsideReversals, outsideSames, signalsInRealTime);
		}

		/// <summary>
		/// The match covers only the six NinjaScriptProperty values and the input; alert settings,
		/// text sizes and colors aren't compared.
		/// </summary>
		public BrivovikStatware.KEES KEES(ISeries<double> input, bool dots, int length, int multiplier, bool outsideReversals, bool outsideSames, bool signalsInRealTime)
		{
			if (cacheKEES != null)
				for (int idx = 0; idx < cacheKEES.Length; idx++)
					if (cacheKEES[idx] != null && cacheKEES[idx].Dots == dots && cacheKEES[idx].Length == length && cacheKEES[idx].Multiplier == multiplier && cacheKEES[idx].OutsideReversals == outsideReversals && cacheKEES[idx].OutsideSames == outsideSames && cacheKEES[idx].SignalsInRealTime == signalsInRealTime && cacheKEES[idx].EqualsInput(input))
						return cacheKEES[idx];
			// With no match, CacheIndicator receives a new instance with the six properties set
			// and records it in cacheKEES through the ref argument.
			return CacheIndicator<BrivovikStatware.KEES>(new BrivovikStatware.KEES(){ Dots = dots, Length = length, Multiplier = multiplier, OutsideReversals = outsideReversals, OutsideSames = outsideSames, SignalsInRealTime = signalsInRealTime }, input, ref cacheKEES);
		}
	}
}

#endregion

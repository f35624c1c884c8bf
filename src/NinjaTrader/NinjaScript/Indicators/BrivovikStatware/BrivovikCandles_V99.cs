using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.NinjaScript;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;

namespace NinjaTrader.NinjaScript.Indicators.BrivovikStatware
{
	public class BrivovikCandles_V99 : Indicator
	{
		#region Private Declarations
		#pragma warning disable 0414
		private NinjaTrader.Gui.Tools.SimpleFont	font;
		private bool                                            usePercentCalc;
		private double 						offset = 0;
		private int                                             textDrawnCount  = 0;
		private bool                                            textUnlocked    = false;
		private Series<double> 					tail, star, bigBarLoc, haramiBar, bodySize, avgBodySize1, avgBodySize2, haramiSize;
		private double 						bigBarHigh, bigBarLow;
		private NinjaTrader.NinjaScript.DrawingTools.Text      	BB;
		private string 						bigBarS;
		private int 						bigTracker;
		private string 						bearStar;
		private int 						bearStarDist;
		private string 						bullStar;
		private int 						bullStarDist;
		private DateTime                                        sessionBegin;
		private DateTime                                        sessionEnd;	
		private int 						thold = 65;
		private BrivovikCandlesTextV99				debugToggle = BrivovikCandlesTextV99.Normal;
		private double 						completionMultiplier = 0.33;
		#endregion

		#region Properties
		#region Visual
		//---------------------
		// T E X T   C O L O R S
		//---------------------
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> Engulfing
		{
			// Plot slots 0..6 match the AddPlot order in SetDefaults and the reset loop in
			// ResetPlots; reordering either breaks external readers.
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> DarkCloudPiercing
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> BullBearHarami
		{
			get { return Values[2]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> EveningMorningStar
		{
			get { return Values[3]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> HangingHammer
		{
			get { return Values[4]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> BigBar
		{
			get { return Values[5]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> StarSetup
		{
			get { return Values[6]; }
		}


                [Category("Parameters")]
                [Description("Used for stars, evening star, and morning star")]
                public double CompletionMultiplier
                {
                        get { return completionMultiplier; }
                        set { completionMultiplier = value; }
                }
		[NinjaScriptProperty]
		[Category("Parameters")]
		[Description("OverBought/OverSold Threshold")]
		public int THold
		{
			get { return thold; }
			set {
			     // Clamped to 0..100 because it is compared with stochastic %K; bullish tests use
			     // 100 - thold.
			     if (value > 100) {value = 100;}
			     if (value < 0) {value = 0;}
			     thold = value;
			    }
		}
		private Brush textColor		= Brushes.Black;                // Default setting for TextColor
		[XmlIgnore()]
		[Category("Colors and Text Size")]
		[Description("Text Color")]
		public Brush TextColor
		{
			get { return textColor; }
			set { textColor = value; }
		}

		[Browsable(false)]
		public string TextColorSerialize
		{
			get { return Serialize.BrushToString(textColor); }
			set { textColor = Serialize.StringToBrush(value); }
		}

		private Brush prevBigBarTextColor	= Brushes.DarkGray;                // Default setting for PrevBigBarTextColor
		[XmlIgnore()]
		[Category("Colors and Text Size")]
		[Description("Previous Big Bars Text Color")]
		public Brush PrevBigBarTextColor
		{
			get { return prevBigBarTextColor; }
			set { prevBigBarTextColor = value; }
		}

		[Browsable(false)]
		public string PrevBigBarTextColorSerialize
		{
			get { return Serialize.BrushToString(prevBigBarTextColor); }
			set { prevBigBarTextColor = Serialize.StringToBrush(value); }
		}

		private Brush removedFormationTextColor    = Brushes.Red;    // Default setting for RemovedFormationTextColor
		[XmlIgnore()]
		[Category("Colors and Text Size")]
		[Description("Removed Formation Text Color")]
		public Brush RemovedFormationTextColor
		{
			get { return removedFormationTextColor; }
			set { removedFormationTextColor = value; }
		}

		[Browsable(false)]
		public string RemovedFormationTextColorSerialize
		{
			get { return Serialize.BrushToString(removedFormationTextColor); }
			set { removedFormationTextColor = Serialize.StringToBrush(value); }
		}

		//---------------
		// T E X T   S I Z E
		//---------------
		private int textSize        = 12;
		[Category("Colors and Text Size")]
		[Description("Text Size")]
		public int TextSize
		{
			get { return textSize; }
			set { textSize = value; }
		}

		Brush clear = Brushes.Transparent;

		System.Windows.TextAlignment center	= System.Windows.TextAlignment.Center;

		//----------------------
		// D E B U G   T O G G L E
		//----------------------
		[Category("Parameters")]
		[Description("toggles debuggin")]
		public BrivovikCandlesTextV99 DebugToggle
	{
			get {return debugToggle;}
			set {debugToggle = value;}
		}

		//--------------------------
		// Harami Multiplier
		//--------------------------
		double	haramiMultiplier	= 1.0;

		//--------------------------
		// haramiMultiplier2
		//--------------------------
		double haramiMultiplier2		= 0.62;

		//--------------------------
		// starMultiplier
		//--------------------------
		double starMultiplier		= 0.33;

		//--------------------------
		// starMultiplier2
		//--------------------------
		double starMultiplier2		= 0.2;

		//--------------------------
		// bigBarMultiplier
		//--------------------------
		double  bigBarMultiplier = 1.62;		// important range if poked with too much and need to restart indicator

		//--------------------------
		// hangingMultiplier
		//--------------------------
		double hangingMultiplier	= 0.8;

		//--------------------------
		// bigBarNoRemove
		//--------------------------
		int bigBarNoRemove = 10;
		bool firstBB = true;

	#endregion
	#endregion

	protected override void OnStateChange()
		{
					if (State == State.SetDefaults)
			{
				Description				= @"Brivovik Candlestick Pattern Identifier v9.9.1";
				Name					= "BrivovikCandles";
				Calculate				= Calculate.OnEachTick;
				IsOverlay				= true;
				DisplayInDataBox			= true;
				DrawOnPricePanel			= true;
				DrawHorizontalGridLines		        = true;
				DrawVerticalGridLines			= true;
				PaintPriceMarkers			= true;
                		ScaleJustification          		= NinjaTrader.Gui.Chart.ScaleJustification.Left;
				IsSuspendedWhileInactive		= true;	// Only for EOD based indicators!

				// windows.media.brushes
				// http://www.wpftutorial.net/DrawingBrushes.html

				AddPlot(new Stroke(Brushes.RoyalBlue, 5), PlotStyle.Cross, "Engulfing");
				AddPlot(new Stroke(Brushes.Magenta, 5), PlotStyle.Cross, "DarkCloudPiercing");
				AddPlot(new Stroke(Brushes.Lime, 5), PlotStyle.Cross, "BullBearHarami");
				AddPlot(new Stroke(Brushes.Red, 5), PlotStyle.Cross, "EveningMorningStar");
				AddPlot(new Stroke(Brushes.DarkOliveGreen, 5), PlotStyle.Cross, "HangingHammer");
				AddPlot(new Stroke(Brushes.DarkGray, 5), PlotStyle.Cross, "BigBar");
				AddPlot(new Stroke(Brushes.Orange, 5), PlotStyle.Cross, "StarSetup");
			}
			else if (State == State.Configure)
			{
				tail				= new Series<double>(this);
				star 				= new Series<double>(this);
				bigBarLoc 			= new Series<double>(this);
				haramiBar 			= new Series<double>(this);
				bodySize			= new Series<double>(this);
				avgBodySize1			= new Series<double>(this);
				avgBodySize2 			= new Series<double>(this);
				haramiSize 			= new Series<double>(this);
                		// The font size is read once here, so a TextSize change takes effect only
                		// after the indicator reconfigures.
                		font					= new NinjaTrader.Gui.Tools.SimpleFont("Arial", textSize);  // Sets text font to size chosen

				VendorLicense("BrivovikAndCompany", "BrivovikCandles", "www.vendor.example", "support@vendor.example", null);	// Verify
			}
		}

        /// <summary>
        /// Clears all seven plot values and every label tag for one bar; tags are built from the
        /// absolute bar index, so only that bar's drawings are removed.
        /// </summary>
        protected void ResetPlots(int barsAgo)
                {
                // Reset all plots
                for (int i = 0; i <= 6; i++)
                      {
                        Values[i].Reset(barsAgo);
                      }

                //------------
                // Remove drawn objects so background not as jumbled-looking (will be
                // replaced if necessary in real-time)
                //------------
                RemoveDrawObject( "Engulf"  		+ (CurrentBar - barsAgo));
                RemoveDrawObject( "Harami" 			+ (CurrentBar - barsAgo));
                RemoveDrawObject( "EveStar" 			+ (CurrentBar - barsAgo));
                RemoveDrawObject( "BearStarSetup"	+ (CurrentBar - barsAgo));
                RemoveDrawObject( "MornStar" 			+ (CurrentBar - barsAgo));
                RemoveDrawObject( "BullStarSetup" 	+ (CurrentBar - barsAgo));
                RemoveDrawObject( "Hang" 			+ (CurrentBar - barsAgo));
                RemoveDrawObject( "Ham" 			+ (CurrentBar - barsAgo));
                RemoveDrawObject( "BigBar" 			+ (CurrentBar - barsAgo));
                RemoveDrawObject( "DarkCloud" 		+ (CurrentBar - barsAgo));
                RemoveDrawObject( "Piercing" 		+ (CurrentBar - barsAgo));
                }//ResetPlots()

	//----------------------------------------
	//***Setting Offset=((ATR(5)) in setOffset***
	//----------------------------------------
        protected void setOffset(int barsAgo)
        {
          					// Determines spacing of detected Pattern labels, using a 5-period ATR
              					offset = (ATR(5)[barsAgo])/4;
        }

        /// <summary>
        /// Maintains the two average body sizes that every pattern threshold is scaled by. barsAgo
        /// is 0 in real time and 1 on historical first ticks, so all reads are shifted by the same
        /// amount.
        /// </summary>
        private void CalcBodySize(int barsAgo)
        {
                if (CurrentBar==35 || avgBodySize1[1+barsAgo]==0)		// First run, or the previous bar was never evaluated
                  {
                    double bodySum34=0, bodySum13=0;     // Declaring new variables here so they aren't unnecessarily re-declared every tick
                    for (int i=0; i<34; i++)
                    {bodySum34 += Math.Abs(Close[i+barsAgo]-Open[i+barsAgo]);}
                    for (int j=0; j<13; j++)
                    {bodySum13 += Math.Abs(Close[j+barsAgo]-Open[j+barsAgo]);}
                    // Seeds both rolling averages when the first bar with 35 prior bars is
                    // evaluated, or when the previous bar's averages were never worked out (the
                    // last historical bar before real time); later bars update them incrementally
                    // from the previous bar's average instead of re-summing.
                    avgBodySize1[barsAgo]=bodySum34/34;			// Updated
                    avgBodySize2[barsAgo]=bodySum13/13;
                  }//initialization done

                else							// if CurrentBar>35, let's compute as needed

                {
                    //First 34-period average body
                      avgBodySize1[barsAgo] = avgBodySize1[1+barsAgo]*34 - Math.Abs(Close[34+barsAgo]-Open[34+barsAgo]);		// Subtract the body that leaves the window
                      // Rolling update: multiply yesterday's 34-bar average back to a total, drop
                      // the body that leaves the window, add this bar's body, divide by 34.
                      // Example: previous average 2.0 gives total 68; dropping a body of 3 and
                      // adding a body of 5 gives 70, so the new average is 70/34, about 2.06.
                      avgBodySize1[barsAgo] += (Math.Abs(Close[barsAgo]-Open[barsAgo]));		// Add this bar's body at the time
                      avgBodySize1[barsAgo] = avgBodySize1[barsAgo] / 34;				// Average is this total divided by n (i.e. 34)

                    // Next 13-period average body
                      avgBodySize2[barsAgo] = avgBodySize2[1+barsAgo]*13 - Math.Abs(Close[13+barsAgo]-Open[13+barsAgo]);
                      avgBodySize2[barsAgo] += (Math.Abs(Close[barsAgo]-Open[barsAgo]));
                      avgBodySize2[barsAgo] = avgBodySize2[barsAgo] / 13;
                  }

        }//CalcBodySize()

	//---------------------
	// Draws BigBar on Chart
	//---------------------
	protected void DrawBigBar(string 				textTag,
				  int					textDrawnCount,
				  double                         		offset,
				  Brush						color,
				  int					barsAgo)
	{
		// DrawBigBar stores the big bar's body range in bigBarHigh/bigBarLow; BigBarHandling later
		// tests closes against that range. Labels go below up bars and above down bars, offset by
		// the current stack count.
		int areaOpacity = 0;

		if (Close[barsAgo] > Open[barsAgo])
		{
			BigBar[barsAgo] 	= Low[barsAgo];
			if (DebugToggle != BrivovikCandlesTextV99.Off) {double y = Low[barsAgo] - (textDrawnCount * offset); BB = Draw.Text(this, textTag, true, "BigBar", barsAgo, y, 0, color, font, center, clear, clear, areaOpacity);}		// Text at Low of Bar
              		bigBarHigh 		= Close[barsAgo];
                	bigBarLow		= Open[barsAgo];
		}//if colored Big Bar
		else
		{
			BigBar[barsAgo] 	= High[barsAgo];
			if (DebugToggle != BrivovikCandlesTextV99.Off) {double y = High[barsAgo] + (textDrawnCount * offset); BB = Draw.Text(this, textTag, true, "BigBar", barsAgo, y, 0, color, font, center, clear, clear, areaOpacity);}		// Text at High of Bar
                	bigBarHigh 		= Open[barsAgo];
                	bigBarLow		= Close[barsAgo];
		}//else
	}//DrawBigBar()

	//---------------
	// Big Bar Loop
	//---------------
	protected void BigBarHandling(int barsAgo)		// Handles new big bars, but only spaces out text of new text & qualifiers if big bar within bigBarNoRemove BarsAgo
	{
			// Distance in bars back to the most recent big bar; bigTracker holds that bar's
			// absolute index.
			int tracker = CurrentBar - bigTracker;		// I.e. if one previous bar is a Big Bar, this will be =1

			// A harami soon after a big bar whose close has left the big bar's body range hides
			// the earlier big bar's label and plot, since the breakout is no longer clear.
			if (bigBarNoRemove+barsAgo > tracker && haramiBar[(barsAgo)]==1)				// 			REMOVE & REPLACE PRIOR BIG BAR
                          	{//blackout prior big bar pattern, since it existed (within bigBarNoRemove bars) and so as the harami exists there's no clear breakout
					if (Close[barsAgo] <  bigBarLow || Close[barsAgo] > bigBarHigh)
					{
					switch(DebugToggle){
						case BrivovikCandlesTextV99.Debug : BB.TextBrush = prevBigBarTextColor; break;
						// PlotBrushes is indexed by the number of bars back to the tracked big
						// bar, so the hidden plot mark is the earlier big bar's, not the current
						// one's.
						case BrivovikCandlesTextV99.Normal : BB.TextBrush = Brushes.Transparent; PlotBrushes[5][CurrentBar - bigTracker] = Brushes.Transparent; break;
						case BrivovikCandlesTextV99.Off : PlotBrushes[5][CurrentBar - bigTracker] = Brushes.Transparent; break;
                                		default:      break;
                            			}//switch
					}//if
                          	}//if

		  	// A big bar needs a body at least bigBarMultiplier times the reference size; with 1.62
		  	// and a reference of 2.0, the body must be 3.24 or more.
		  	if(bodySize [(barsAgo)] >= bigBarMultiplier * haramiSize[barsAgo])						// Big Bar exists if body >= constant*Avg Body Size
		  	{
				// A bigger big bar inside the bigBarNoRemove window replaces the earlier one: the
				// earlier label is hidden and the new one is drawn and becomes the tracked big
				// bar.
				if (bigBarNoRemove+barsAgo >= tracker && bigBarLoc[tracker]==1 && Math.Abs(Open[barsAgo]-Close[barsAgo]) >= Math.Abs(Open[tracker]-Close[tracker]))
				{	//blackout prior big bar pattern, since a bigger big bar follows it within bigBarNoRemove bars
					switch(DebugToggle){
						case BrivovikCandlesTextV99.Debug : BB.TextBrush = prevBigBarTextColor; break;
						case BrivovikCandlesTextV99.Normal : BB.TextBrush = Brushes.Transparent; PlotBrushes[5][CurrentBar-bigTracker] = Brushes.Transparent; break;
						case BrivovikCandlesTextV99.Off : PlotBrushes[5][CurrentBar-bigTracker] = Brushes.Transparent;  break;
                                		default:      break;
                            			}//switch
					bigBarS = "BigBar"+(CurrentBar - barsAgo);
					DrawBigBar(bigBarS, textDrawnCount, offset, textColor, barsAgo);

					//update tracker
					if (State==State.Realtime || IsFirstTickOfBar)
	        			{
						bigTracker = CurrentBar - barsAgo;
	        			}

					// we have another BigBar so bump the textDrawnCount
                  			textDrawnCount ++;
					bigBarLoc[barsAgo] = 1;

				}//if
                        		// handle bigBar, set bigBarLoc and color bar if it isn't blacked out (has been removed)
                        		// or if it is the tracked big bar itself, checked again on a later tick
                        		else if (bigBarNoRemove+barsAgo < tracker || firstBB || tracker == barsAgo)
                        		{
                                		firstBB = false;
						bigBarS = "BigBar"+(CurrentBar - barsAgo);
						DrawBigBar(bigBarS, textDrawnCount, offset, textColor, barsAgo);

						//update tracker
						if (State==State.Realtime || IsFirstTickOfBar)
						{
							bigTracker = CurrentBar - barsAgo;
						}

						// we have another BigBar so bump the textDrawnCount
						textDrawnCount ++;
						bigBarLoc[barsAgo] = 1;
                        		}//else if
		  	}//if
	}//BigBarHandling

	//-----------------------
	// Engulfing Patterns
	//-----------------------
	protected void EngulfingCheck(int barsAgo)
	{ 												// Will only color close of bar.
													// Stochastics below also MUST be the same time frame for STAGE.
	        // Bearish Engulfing
		if ( Stochastics(3, 14, 3).K[barsAgo] > thold 									// clean entries
		     && Close[barsAgo] < Open[barsAgo]											// Bar is colored
		     && Close[(1+barsAgo)] > Open[(1+barsAgo)]									// Previous bar is colored
			 &&(Math.Abs(Open[(1+barsAgo)]-Close[(1+barsAgo)]) >= haramiMultiplier2 * haramiSize[barsAgo])		//Large body next
			 && Open[barsAgo] >= Close[(1+barsAgo)] && Close[barsAgo] <= Open[(1+barsAgo)])	// Current body envelopes the next
		{
				if (DebugToggle != BrivovikCandlesTextV99.Off)
				{
						string 		myEng 		= "Engulf" + (CurrentBar - barsAgo);
						double y = High[barsAgo] + (textDrawnCount * offset);
						NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, myEng, true, "BearEngulf", barsAgo, y, 0, textColor, font, center, clear, clear, 5);
				}//if
				textDrawnCount ++;
                		Engulfing[barsAgo] = High[barsAgo];

                		// When the pattern bar is also a big bar, the big-bar label is redrawn in
                		// the removed colour, or hidden in Normal mode, so the pattern label takes
                		// precedence.
                		if (bigBarLoc[barsAgo]==1)			//then with a bigBar, replace original bigBar formation
                		{
                                  	switch(DebugToggle){
                                  	case BrivovikCandlesTextV99.Debug : DrawBigBar(bigBarS, textDrawnCount, offset, removedFormationTextColor, barsAgo); break;
                                  	case BrivovikCandlesTextV99.Normal : DrawBigBar(bigBarS, textDrawnCount, offset, Brushes.Transparent, barsAgo); break;
                                  	case BrivovikCandlesTextV99.Off : break;
                                  	default:      break;
                          		}//switch
                		}//if bigBarLoc
		}//if BearEngulf

		// Declare Bullish Engulfing
    	else if ( Stochastics(3, 14, 3).K[barsAgo] < 100 - thold 									// clean entries
			 && Close[barsAgo] > Open[barsAgo]										// Bar is colored
			 && Close[(1+barsAgo)] < Open[(1+barsAgo)]								// Previous bar is colored
			 &&(Math.Abs(Open[(1+barsAgo)]-Close[(1+barsAgo)]) >= haramiMultiplier2 * haramiSize[barsAgo])		//Large body next
			 && Close[barsAgo] >= Open[(1+barsAgo)] && Open[barsAgo] <= Close[(1+barsAgo)])	// Current body envelopes the next
		{
				if (DebugToggle != BrivovikCandlesTextV99.Off)
				{
                                		string 		myEng = "Engulf" + (CurrentBar - barsAgo);
                                		double y = Low[barsAgo] - (textDrawnCount * offset);
                                		NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, myEng, true, "BullEngulf", barsAgo, y, 0, textColor, font, center, clear, clear, 5);
				}//if
				textDrawnCount ++;
                		Engulfing[barsAgo] = Low[barsAgo];

                		if (bigBarLoc[barsAgo]==1)         		//then with a bigBar, replace original bigBar formation
                		{
                  			switch(DebugToggle){
                                  	case BrivovikCandlesTextV99.Debug : DrawBigBar(bigBarS, textDrawnCount, offset, removedFormationTextColor, barsAgo); break;
                  			case BrivovikCandlesTextV99.Normal : DrawBigBar(bigBarS, textDrawnCount, offset, Brushes.Transparent, barsAgo); break;
                          		case BrivovikCandlesTextV99.Off : break;
                  			default:      break;
                  			}//switch
                		}//if bigBarLoc
		}// if BullEngulf
	}//EngulfingCheck()

	//-----------------------
	// Dark Cloud Piercing Line
	//-----------------------
	protected void DCPLCheck(int barsAgo){
													// Will only color close of bar.
													// Stochastics below also MUST be the same time frame for STAGE.
		// Bearish Dark Cloud cover
		if ( Stochastics(3, 14, 3).K[barsAgo] > thold 									// clean entries
		     && Close[barsAgo] < Open[barsAgo]											// Bar is colored
		     && Open[barsAgo] >= Close[(1+barsAgo)]											// Opens above prior close - for definition of Gap Up
		     && Close[barsAgo] <= Close[(1+barsAgo)] - completionMultiplier*(Close[(1+barsAgo)] - Open[(1+barsAgo)])	// Closes at minimum below middle of the body
		     && Close[barsAgo] > Open[(1+barsAgo)]										// But finishes above open of previous bar
		     && Close[(1+barsAgo)] > Open[(1+barsAgo)]									// Previous bar is colored
			 &&(Math.Abs(Open[(1+barsAgo)]-Close[(1+barsAgo)]) >= haramiMultiplier2 * haramiSize[barsAgo]))	//Large body next

		{
				if (DebugToggle != BrivovikCandlesTextV99.Off)
				{
                                		string 		myPierce 	= "DarkCloud" + (CurrentBar - barsAgo);
                                		double y = High[barsAgo] + (textDrawnCount * offset);
                                		NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, myPierce, true, "DarkCloud", barsAgo, y, 0, textColor, font, center, clear, clear, 5);
				}//if
				textDrawnCount ++;
                		DarkCloudPiercing[barsAgo] = High[barsAgo];
                
              			//then with a bigBar, replace original bigBar formation   
                		if (bigBarLoc[barsAgo]==1 && DebugToggle != BrivovikCandlesTextV99.Off)
                                		{
                                    		DrawBigBar(bigBarS, textDrawnCount, offset, DebugToggle == BrivovikCandlesTextV99.Debug ? removedFormationTextColor : Brushes.Transparent, barsAgo);
                                		}//if bigBarLoc
		}//if DCPL

		// Bullish Piercing Line
	        else if ( Stochastics(3, 14, 3).K[barsAgo] < 100 - thold && Close[barsAgo] > Open[barsAgo] && haramiBar[barsAgo]==1 						    // Bar is colored
			 && Open[barsAgo] <= Close[(1+barsAgo)]												// Opens below prior close - for definition of Gap Down
			 && Close[barsAgo] >= Close[(1+barsAgo)] + completionMultiplier*(Open[(1+barsAgo)] - Close[(1+barsAgo)])			// Closes at minimum above middle of the prior body
			 && Close[barsAgo] < Open[(1+barsAgo)]												// But finishes below open of previous bar
			 && Close[(1+barsAgo)] < Open[(1+barsAgo)]											// Previous bar is colored
			 &&(Math.Abs(Open[(1+barsAgo)]-Close[(1+barsAgo)]) >= haramiMultiplier2 * haramiSize[barsAgo]))	//Large body next

		{
				if (DebugToggle != BrivovikCandlesTextV99.Off)
				{
                                		string 		myPiercing 	= "Piercing" + (CurrentBar - barsAgo);
                                		double y = Low[barsAgo] - (textDrawnCount * offset);
                                		NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, myPiercing, true,	"Piercing", barsAgo, y, 0, textColor, font, center, clear, clear, 5);
				}//if
				textDrawnCount ++;
                		DarkCloudPiercing[barsAgo] = Low[barsAgo];
                
              			//then with a bigBar, replace original bigBar formation   
                		if (bigBarLoc[barsAgo]==1 && DebugToggle != BrivovikCandlesTextV99.Off)
                              		{
                                  			DrawBigBar(bigBarS, textDrawnCount, offset, DebugToggle == BrivovikCandlesTextV99.Debug ? removedFormationTextColor : Brushes.Transparent, barsAgo);
                              		}//if DCL found bigCandle
		}//if PL
	}//DCPLCheck()

	// -----------------------
	// Bullish/Bearish Harami
	// -----------------------
	protected void LineAndStarCheck(int barsAgo){
                                             						// Will only color close of bar.
                                             						// Stochastics below also MUST be the same time frame for STAGE.
	       // Bearish Harami
	       if ( Stochastics(3, 14, 3).K[barsAgo] > thold 											// clean entries
		   &&(Math.Abs(Open[(1+barsAgo)]-Close[(1+barsAgo)]) >= haramiMultiplier2 * haramiSize[barsAgo])		//Large body next
		   && star[barsAgo]==1		//Is a Star Bar    
			 && Close[(1+barsAgo)] > Open[(1+barsAgo)]												// Prior bar colored
			 && Close[barsAgo] <= Close[(1+barsAgo)]												// Closes below prior close
			 && Open[barsAgo] <= Close[(1+barsAgo)]												// Opens below prior close
		   	&& Math.Min(Close[barsAgo], Open[barsAgo]) >= Math.Abs( 0.5*(Close[(1+barsAgo)]) + 0.5*(Open[(1+barsAgo)]) )		// Body min at least half-way up the prior-bar's body
		   )

		{
				if (DebugToggle != BrivovikCandlesTextV99.Off)
				{
                			string 		myHar 		= "Harami" + (CurrentBar - barsAgo);
                			double y = High[barsAgo] + (textDrawnCount * offset);
                			NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, myHar, true, "BearHarami", barsAgo, y, 0, textColor, font, center, clear, clear, 5);
				}//if
				textDrawnCount ++;
                		BullBearHarami[barsAgo] = High[barsAgo];
                
                		if (bigBarLoc[barsAgo]==1)         		//then with a bigBar, replace original bigBar formation
                		{
                  			switch(DebugToggle){
                                  	case BrivovikCandlesTextV99.Debug : DrawBigBar(bigBarS, textDrawnCount, offset, removedFormationTextColor, barsAgo); break;
                  			case BrivovikCandlesTextV99.Normal : DrawBigBar(bigBarS, textDrawnCount, offset, Brushes.Transparent, barsAgo); break;
                          		case BrivovikCandlesTextV99.Off : break;
                  			default:      break;
                  			}//switch
                		}//if bigBarLoc
	       }//BearishHarami Found
	       // Declare Bullish Harami
	       else if ( Stochastics(3, 14, 3).K[barsAgo] < 100 - thold  					// clean entries
		   &&(Math.Abs(Open[(1+barsAgo)]-Close[(1+barsAgo)]) >= haramiMultiplier2 * haramiSize[barsAgo])		//Large body next
		   && star[barsAgo]==1		//Is a Star Bar    
			 && Close[(1+barsAgo)] < Open[(1+barsAgo)]												// Prior bar colored
			 && Close[barsAgo] >= Close[(1+barsAgo)]												// Closes above prior close
			 && Open[barsAgo] >= Close[(1+barsAgo)]												// Opens above prior close
		   	 && Math.Max(Close[barsAgo], Open[barsAgo]) <= Math.Abs( 0.5*(Close[(1+barsAgo)]) + 0.5*(Open[(1+barsAgo)]) )	// Body max at most half-way up the prior-bar's body
		   )

		{
				if (DebugToggle != BrivovikCandlesTextV99.Off)
				{
                                		string 		myHar = "Harami" + (CurrentBar - barsAgo);
                                		double y = Low[barsAgo] - (textDrawnCount * offset);
                                		NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, myHar, true, "BullHarami", barsAgo, y, 0, textColor, font, center, clear, clear, 5);
				}//if
				textDrawnCount ++;
                		BullBearHarami[barsAgo] = Low[barsAgo];
                
                		if (bigBarLoc[barsAgo]==1)         		//then with a bigBar, replace original bigBar formation
                		{
                  			switch(DebugToggle){
                                  	case BrivovikCandlesTextV99.Debug : DrawBigBar(bigBarS, textDrawnCount, offset, removedFormationTextColor, barsAgo); break;
                  			case BrivovikCandlesTextV99.Normal : DrawBigBar(bigBarS, textDrawnCount, offset, Brushes.Transparent, barsAgo); break;
                          		case BrivovikCandlesTextV99.Off : break;
                  			default:      break;
                  			}//switch
                		}//if bigBarLoc
	       }// BullishHarami
	}//LineAndStarCheck()


	//-----------------
	// Stars Checking
	//-----------------
	protected void StarsCheck(int barsAgo){

	// Evening Star
	if ( Stochastics(3, 14, 3).K[barsAgo] > thold 									// clean entries
		 && Close[barsAgo] < Open[barsAgo]											// Bar is colored
		 && haramiBar[barsAgo]==1														// Large Bar
		 && Close[barsAgo] < Close[(2+barsAgo)] - completionMultiplier*(Close[(2+barsAgo)] - Open[(2+barsAgo)])										// Closes down in middle of prior bar
		 && Open[barsAgo] > Close[(2+barsAgo)] - completionMultiplier*(Close[(2+barsAgo)] - Open[(2+barsAgo)])											// If so, opened on that rift higher
		 && (Math.Max(Open[(1+barsAgo)], Close[(1+barsAgo)]) > Close[(2+barsAgo)])			//Min body star must open over/at-least-touch the close of prior
		 && Close[(2+barsAgo)] > Open[(2+barsAgo)]									// 2-bars-ago bar is colored
		 && star[(1+barsAgo)]==1														// Star Bar
		 && haramiBar[(2+barsAgo)]==1													// Large Bar
	)
	{
				if (DebugToggle != BrivovikCandlesTextV99.Off)
				{
                                		string 		myEStar 	= "EveStar" + (CurrentBar - barsAgo);
                                		double y = High[(1+barsAgo)] + (textDrawnCount * offset);							//1-bar-prior Star increments text
                                
                                		NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, myEStar, true, "EveStar", (1+barsAgo), y, 0, textColor, font, center, clear, clear, 5);
				}//if
				textDrawnCount ++;
                		// Bearish Star Lookout  (bearStar gets set in the code in StarsCheck())
				// A confirmed star takes the setup tag of its star bar, so that bar's setup label
				// is redrawn in the removed colour (Debug) or hidden (Normal).
				bearStar = "BearStarSetup" + (CurrentBar - barsAgo - 1);
				switch(DebugToggle){
                    case BrivovikCandlesTextV99.Debug:	double y = High[(1+barsAgo)] + (textDrawnCount * offset);		//1-bar-prior Pattern increments text
                    										NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, bearStar, true, "BearStarSetup", (1+barsAgo), y, 0, removedFormationTextColor, font, center, clear, clear, 5); 
                    										break;
                    case BrivovikCandlesTextV99.Normal:   NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, bearStar, "BearStarSetup", (1+barsAgo), High[(1+barsAgo)] + (textDrawnCount * offset), Brushes.Transparent); break;
                    case BrivovikCandlesTextV99.Off:	break;
                    default:      break;
                   }//switch
                EveningMorningStar[(1+barsAgo)] = High[(1+barsAgo)];
                if (bigBarLoc[barsAgo]==1)         		//then with a bigBar, replace original bigBar formation
                {
                  switch(DebugToggle){
                                  	case BrivovikCandlesTextV99.Debug : DrawBigBar(bigBarS, textDrawnCount, offset, removedFormationTextColor, barsAgo); break;
                  			case BrivovikCandlesTextV99.Normal : DrawBigBar(bigBarS, textDrawnCount, offset, Brushes.Transparent, barsAgo); break;
                          case BrivovikCandlesTextV99.Off : break;
                  default:      break;
                  }//switch
                }//if bigBarLoc

	}//if E-Star

	// Morning Star
    		else if ( Stochastics(3, 14, 3).K[barsAgo] < 100 - thold 								// clean entries
		 && Close[barsAgo] > Open[barsAgo]											// Bar is colored
		 && haramiBar[barsAgo]==1														// Large bar
		 && Close[barsAgo] > Close[(2+barsAgo)] + completionMultiplier*(Open[(2+barsAgo)] - Close[(2+barsAgo)])		// Closes up in the middle of prior bar
		 && Open[barsAgo] < Close[(2+barsAgo)] + completionMultiplier*(Open[(2+barsAgo)] - Close[(2+barsAgo)])		// If so, opened on that rift lower
		 && (Math.Min(Open[(1+barsAgo)], Close[(1+barsAgo)]) < Close[(2+barsAgo)])			// Max body star must open at/below the 2-bar's close
		 && Close[(2+barsAgo)] < Open[(2+barsAgo)]									// 2-bars-ago bar is colored
		 && star[(1+barsAgo)]==1														// Star bar	
		 && haramiBar[(2+barsAgo)]==1													// Large bar
		)
    		{
				if (DebugToggle != BrivovikCandlesTextV99.Off)
				{
                                		string 		myMStar 	= "MornStar" + (CurrentBar - barsAgo);
                                		double y = Low[(1+barsAgo)] - (textDrawnCount * offset);							// 1-bar-prior Star increments text
                                		NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, myMStar, true,	"MornStar", (1+barsAgo), y, 0, textColor, font, center, clear, clear, 5);
				}//if
				textDrawnCount ++;
                		// Bullish Star Lookout  (bullStar gets set in the code in StarsCheck())
				bullStar = "BullStarSetup" + (CurrentBar - barsAgo - 1);
                		switch(DebugToggle){
                    		  case BrivovikCandlesTextV99.Debug:	double y = Low[(1+barsAgo)] - (textDrawnCount * offset);							// 1-bar-prior Pattern increments text
                    										NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, bullStar, true, "BullStarSetup", (1+barsAgo), y, 0, removedFormationTextColor, font, center, clear, clear, 5); 
                    										break;
                    		case BrivovikCandlesTextV99.Normal:   NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, bullStar, "BullStarSetup", (1+barsAgo), Low[(1+barsAgo)] - (textDrawnCount * offset), Brushes.Transparent); break;
                    		case BrivovikCandlesTextV99.Off:	break;
                    default:      break;
                   }//switch
                EveningMorningStar[(1+barsAgo)] = Low[(1+barsAgo)];
                if (bigBarLoc[barsAgo]==1)         		//then with a bigBar, replace original bigBar formation
                {
                  			switch(DebugToggle){
                                  	case BrivovikCandlesTextV99.Debug : DrawBigBar(bigBarS, textDrawnCount, offset, removedFormationTextColor, barsAgo); break;
                  			case BrivovikCandlesTextV99.Normal : DrawBigBar(bigBarS, textDrawnCount, offset, Brushes.Transparent, barsAgo); break;
                          		case BrivovikCandlesTextV99.Off : break;
                  			default:      break;
                  			}//switch
                }//if bigBarLoc
	}//if M-Star

	// Bearish Star Lookout
     else if ( Stochastics(3, 14, 3).K[barsAgo] > thold 										// clean entries
		 && Math.Max(Open[barsAgo], Close[barsAgo]) > Close[(1+barsAgo)] 					// Min body star must open over/at-least-touch the close of prior
		 && Close[(1+barsAgo)] > Open[(1+barsAgo)] && star[barsAgo]==1						// Prior bar colored
		 && haramiBar[(1+barsAgo)]==1		//Previous large body
	)
	{
					bearStar = "BearStarSetup" + (CurrentBar - barsAgo);
					if (DebugToggle != BrivovikCandlesTextV99.Off)
					{
                                    	double y = High[barsAgo] + (textDrawnCount * offset);												// Current-bar's harami increments text
                                    	NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, bearStar, true, "BearStarSetup", barsAgo, y, 0, textColor, font, center, clear, clear, 5); 
				    }//debug

					textDrawnCount ++;
					bearStarDist 	= CurrentBar;

					StarSetup[barsAgo] = High[barsAgo];
					if (bigBarLoc[barsAgo]==1)         		//then with a bigBar, replace original bigBar formation
                {
                  			switch(DebugToggle){
                                  	case BrivovikCandlesTextV99.Debug : DrawBigBar(bigBarS, textDrawnCount, offset, removedFormationTextColor, barsAgo); break;
                  			case BrivovikCandlesTextV99.Normal : DrawBigBar(bigBarS, textDrawnCount, offset, Brushes.Transparent, barsAgo); break;
                          		case BrivovikCandlesTextV99.Off : break;
                  			default:      break;
                  			}//switch
                }//if bigBarLoc
	}// if BearStarSetup
	else if ( Stochastics(3, 14, 3).K[barsAgo] < 100 - thold 											// clean entries
		 && Math.Min(Open[barsAgo], Close[barsAgo]) < Close[(1+barsAgo)] 					// Min body star must open at/below the prior close
		 && Close[(1+barsAgo)] < Open[(1+barsAgo)] && star[barsAgo]==1						// Prior bar colored
		 && haramiBar[(1+barsAgo)]==1		//Previous large body
	)
		{
					bullStar = "BullStarSetup" + (CurrentBar - barsAgo);
					if (DebugToggle != BrivovikCandlesTextV99.Off)
					{
                                    	double y = Low[barsAgo] - (textDrawnCount * offset);												// Current-bar's harami increments text
                                    	NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, bullStar, true, "BullStarSetup", barsAgo, y, 0, textColor, font, center, clear, clear, 5); 
				    }//debug

					textDrawnCount ++;
					bullStarDist 	= CurrentBar;
					StarSetup[barsAgo] = Low[barsAgo];
					if (bigBarLoc[barsAgo]==1)         		//then with a bigBar, replace original bigBar formation
                		{
                  			switch(DebugToggle){
                                  	case BrivovikCandlesTextV99.Debug : DrawBigBar(bigBarS, textDrawnCount, offset, removedFormationTextColor, barsAgo); break;
                  			case BrivovikCandlesTextV99.Normal : DrawBigBar(bigBarS, textDrawnCount, offset, Brushes.Transparent, barsAgo); break;
                          		case BrivovikCandlesTextV99.Off : break;
                  			default:      break;
                  			}//switch
                		}//if bigBarLoc
	}// if BullStarSetup	
	}//StarsCheck

	// -----------------------
	// Hanging Men & Hammers
	// -----------------------
	protected void HangHamCheck(int barsAgo){
               		  			  // Will only color close of bar.
                     						// Stochastics below also MUST be the same time frame for STAGE.
	       // Hanging Man
	       if ( Stochastics(3, 14, 3).K[barsAgo] > thold 									// clean entries
		   && (star[barsAgo]==1 && tail[barsAgo] >= haramiSize[barsAgo]			// Is a star bar with a substantive tail, or...
		        || (High[barsAgo] - Low[barsAgo]) >= haramiSize[barsAgo] 
			&& hangingMultiplier*(High[barsAgo] - Low[barsAgo]) <= tail[barsAgo])	//large range bar with long lower tail
		   && Math.Min(High[barsAgo]-Close[barsAgo],High[barsAgo]-Open[barsAgo]) < 0.25*tail[barsAgo]			//Small tail above
		)
       	{
				if (DebugToggle != BrivovikCandlesTextV99.Off)
				{
                                		string 		myHang 	= "Hang" + (CurrentBar - barsAgo);
                                		double y = High[barsAgo] + (textDrawnCount * offset);
                              			NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, myHang, true, "HangingMan", barsAgo, y, 0, textColor, font, center, clear, clear, 5);
				}//if
				textDrawnCount ++;
                		HangingHammer[barsAgo] = High[barsAgo];
                
                		if (bigBarLoc[barsAgo]==1)         		//then with a bigBar, replace original bigBar formation
                		{
                  			switch(DebugToggle){
                                  	case BrivovikCandlesTextV99.Debug : DrawBigBar(bigBarS, textDrawnCount, offset, removedFormationTextColor, barsAgo); break;
                  			case BrivovikCandlesTextV99.Normal : DrawBigBar(bigBarS, textDrawnCount, offset, Brushes.Transparent, barsAgo); break;
                          		case BrivovikCandlesTextV99.Off : break;
                  			default:      break;
                  			}//switch
                		}//if bigBarLoc
	       }//if found HangingMan
	       // Declare Hammer
	       else if ( Stochastics(3, 14, 3).K[barsAgo] < 100 - thold 	// clean entries
		   && 	(star[barsAgo]==1 && tail[barsAgo] >= haramiSize[barsAgo]	// Is a star bar with a substantive tail, or...
		         || (High[barsAgo] - Low[barsAgo]) >= haramiSize[barsAgo]
		            && hangingMultiplier*(High[barsAgo] - Low[barsAgo]) <= tail[barsAgo])	//large range bar with long lower tail
		   && Math.Min(High[barsAgo]-Close[barsAgo],High[barsAgo]-Open[barsAgo]) < 0.25*tail[barsAgo]			//Small tail above
		)
       	{
				if (DebugToggle != BrivovikCandlesTextV99.Off)
				{
                                		string 		myHam 	= "Ham" + (CurrentBar - barsAgo);
                                		double y = Low[barsAgo] - (textDrawnCount * offset);
                              			NinjaTrader.NinjaScript.DrawingTools.Draw.Text(this, myHam, true, "Hammer", barsAgo, y, 0, textColor, font, center, clear, clear, 5);
				}//if
				textDrawnCount ++;
                		HangingHammer[barsAgo] = Low[barsAgo];
                
                		if (bigBarLoc[barsAgo]==1)         		//then with a bigBar, replace original bigBar formation
                		{
                  			switch(DebugToggle){
                                  	case BrivovikCandlesTextV99.Debug : DrawBigBar(bigBarS, textDrawnCount, offset, removedFormationTextColor, barsAgo); break;
                  			case BrivovikCandlesTextV99.Normal : DrawBigBar(bigBarS, textDrawnCount, offset, Brushes.Transparent, barsAgo); break;
                          		case BrivovikCandlesTextV99.Off : break;
                  			default:      break;
                  			}//switch
                		}//if bigBarLoc
	       }// if Hammer
	}//HangHamCheck()
	// ---------------
	// End Pattern checks
	// ---------------

	#region what used to be OnCalculate
	protected override void OnBarUpdate()
        {
            // Long timeframes (45+ minute, daily and above) allow evaluation of a nearly complete
            // bar, because waiting for the close on those bars would delay labels too long.
            if (CurrentBar == 1)
            {
                if (((BarsPeriod.BarsPeriodType == BarsPeriodType.Minute && BarsPeriod.Value >= 45)
                    || BarsPeriod.BarsPeriodType == BarsPeriodType.Day
                    || BarsPeriod.BarsPeriodType == BarsPeriodType.Week
                    || BarsPeriod.BarsPeriodType == BarsPeriodType.Month
                    || BarsPeriod.BarsPeriodType == BarsPeriodType.Year))
                { usePercentCalc = true; }
                else
                { usePercentCalc = false; } }
		// Only shows text on last bar, or in real-time,
	if (CurrentBar < 35) {return;}	// Replacing "Count < 35", for some reason that CurrentBar doesn't seem to "see" on 1st draw, avoids error if using AvgBodySize35... before bar 35CurrentBar, don't execute pattern identification

            // On the last historical bar the drawn labels are unlocked and made to auto-scale, and
            // the session bounds are read so the real-time branch can detect the session-end bar.
            if (Count - 1 == CurrentBar && textUnlocked == false)
            {
                foreach (NinjaTrader.NinjaScript.DrawingTools.IDrawingTool tab in DrawObjects)
                    {
			tab.IsLocked = false;
                        ((IChartObject)tab).IsAutoScale = true;
			textUnlocked = true;
                    }
                {
                    var session = new SessionIterator(Bars);
                    session.GetNextSession(Time[0], true);
                    sessionBegin = session.ActualSessionBegin;
                    sessionEnd = session.ActualSessionEnd;
                }
            }

            // Real-time evaluation runs only once a bar is closed (its index is no longer the
            // last), at the session's end time, or on long timeframes once the bar is more than
            // 95% complete. This keeps patterns from flickering while a bar is still forming. On
            // shorter timeframes the first-tick branch below checks the bar that just closed.
            if (((State == State.Realtime) && (((Count - 1 != CurrentBar) || (Time[0] == sessionEnd))))
            || (usePercentCalc && Bars.PercentComplete > 0.95))
            {
                // Plots and labels for the bar are cleared first, so a re-evaluation does not
                // leave stale marks from an earlier pass.
                ResetPlots(0);                          // Reset all plots
                // Start of Bar initialization
                star[0] = 0;                            // because it's in first 14 bars (not updated below
                haramiBar[0] = 0;
                bigBarLoc[0] = 0;
                // Each bar's label stacking restarts at 1; every pattern found then pushes the
                // next label one offset further away from the bar.
                textDrawnCount = 1;
                setOffset(0);                           // This is the custom ATR

                // Measure of current bar tail between body and low/high
                tail[0] = Math.Min(Close[0]-Low[0],Open[0]-Low[0]);
                // body at current bar's body
                bodySize[0] = Math.Abs(Open[0] - Close[0]);
                // Zeroed before CalcBodySize so the seeding pass at bar 35 and the rolling pass
                // write over known values.
                avgBodySize1[0] = 0;
                avgBodySize2[0] = 0;
                CalcBodySize(0);
                // The larger of the two averages becomes the reference size for "large body"
                // tests. With haramiMultiplier at 1.0, a bar counts as large when its body is at
                // least the bigger of the 34-bar and 13-bar averages.
                haramiSize[0] =	Math.Max(avgBodySize1[0]*haramiMultiplier , avgBodySize2[0]*haramiMultiplier);
            //end of standard initialization
            //-----------------------------------
            // Harami --  not counting limiting for body occuring in 2nd-most-prior bar as we can subsequently get to that
            //-----------------------------------
            if(     bodySize[0]	>=	haramiSize[0])          haramiBar[0]=1;

            // Star means a small body, either small against the averages (at most 0.33 of the
            // larger one) or small against its own range (at most 0.2 of high-low) on a bar whose
            // range is still at least 1.62 times the reference size. The second test keeps tiny
            // bars on quiet sessions from all counting as stars.
            if(
            (bodySize[0] <= Math.Max(avgBodySize1[0]*starMultiplier , avgBodySize2[0]*starMultiplier))	// it's small body of Max of two avgBodySize's
            || (bodySize[0] <= starMultiplier2 * ((High[0] - Low[0])) 										// if body is small vs bar size
            && (High[0]-Low[0]) >= bigBarMultiplier * haramiSize[0]))					// So it's not a matter of the bar being small overall...
            	star[0] = 1;

            // --- end of Harami check

  	BigBarHandling(0);

            //---------------------------
            // 	E N G U L F I N G
            //---------------------------

            EngulfingCheck(0);

            //-----------------------------------
            // Piercing Line & Dark Cloud Cover
            //-----------------------------------
            DCPLCheck(0);

            //-----------------------------
            // Harami + Stars
            //-----------------------------
             LineAndStarCheck(0);

            //---------------
            // Stars Checking
            //---------------
            StarsCheck(0);

            //----------------------
            // 	H A N G I N G   M A N
            //----------------------
            HangHamCheck(0);

	}	//if (State == State.Realtime)
	else if ((State != State.Realtime || !usePercentCalc) && IsFirstTickOfBar == true)
            {
                textUnlocked = false;
                ResetPlots(1);                          // Reset all plots
                // Start of Bar initialization
                star[1] = 0;                            // because it's in first 14 bars (not updated below
                haramiBar[1] = 0;
                bigBarLoc[1] = 0;
                textDrawnCount = 1;
                setOffset(1);                           // This is the custom ATR

                // Measure of current bar tail between body and low/high
                tail[1] = Math.Min(Close[1]-Low[1],Open[1]-Low[1]);
                // body at current bar's body
                bodySize[1] = Math.Abs(Open[1] - Close[1]);
                avgBodySize1[1] = 0;
                avgBodySize2[1] = 0;
                CalcBodySize(1);
                haramiSize[1] =	Math.Max(avgBodySize1[1]*haramiMultiplier , avgBodySize2[1]*haramiMultiplier);
                //end of standard initialization
                //-----------------------------------
                // Harami --  not counting limiting for body occuring in 2nd-most-prior bar as we can subsequently get to that
                //-----------------------------------
                if(     bodySize[1]	>=	haramiSize[1])          haramiBar[1]=1;

                if(
                (bodySize[1] <= Math.Max(avgBodySize1[1]*starMultiplier , avgBodySize2[1]*starMultiplier))	// it's small body of Max of two avgBodySize's
                || (bodySize[1] <= starMultiplier2 * ((High[1] - Low[1])) 										// if body is small vs bar size
                && (High[1]-Low[1]) >= bigBarMultiplier * haramiSize[1]))					// So it's not a matter of the bar being small overall...
                	star[1] = 1;

                // --- end of Harami check


                 BigBarHandling(1);

                    //---------------------------
                    // 	E N G U L F I N G
                    //---------------------------

                    EngulfingCheck(1);

                    //-----------------------------------
                    // Piercing Line & Dark Cloud Cover
                    //-----------------------------------
                    DCPLCheck(1);

                    //-----------------------------
                    // Harami + Stars
                    //-----------------------------
                     LineAndStarCheck(1);

                    //---------------
                    // Stars Checking
                    //---------------
                    StarsCheck(1);

                    //----------------------
                    // 	H A N G I N G   M A N
                    //----------------------
                    HangHamCheck(1);
              }//IsFirstTick
	}//private void CalculateCandles()/OnBarUpdate()
	#endregion
	}//class BrivovikCandles

}//nameSpace

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private BrivovikStatware.BrivovikCandles_V99[] cacheBrivovikCandles_V99;
		public BrivovikStatware.BrivovikCandles_V99 BrivovikCandles_V99()
		{
			return BrivovikCandles_V99(Input);
		}

		public BrivovikStatware.BrivovikCandles_V99 BrivovikCandles_V99(ISeries<double> input)
		{
			if (cacheBrivovikCandles_V99 != null)
				for (int idx = 0; idx < cacheBrivovikCandles_V99.Length; idx++)
					if (cacheBrivovikCandles_V99[idx] != null &&  cacheBrivovikCandles_V99[idx].EqualsInput(input))
						return cacheBrivovikCandles_V99[idx];
			return CacheIndicator<BrivovikStatware.BrivovikCandles_V99>(new BrivovikStatware.BrivovikCandles_V99(), input, ref cacheBrivovikCandles_V99);
		}

		public BrivovikStatware.BrivovikCandles_V99 BrivovikCandles_V99(ISeries<double> input, int tHold)
		{
			if (cacheBrivovikCandles_V99 != null)
				for (int idx = 0; idx < cacheBrivovikCandles_V99.Length; idx++)
					if (cacheBrivovikCandles_V99[idx] != null && cacheBrivovikCandles_V99[idx].THold == tHold && cacheBrivovikCandles_V99[idx].EqualsInput(input))
						return cacheBrivovikCandles_V99[idx];
			return CacheIndicator<BrivovikStatware.BrivovikCandles_V99>(new BrivovikStatware.BrivovikCandles_V99(){ THold = tHold }, input, ref cacheBrivovikCandles_V99);
		}
	}
}

namespace NinjaTrader.NinjaScript.MarketAnalyzerColumns
{
	public partial class MarketAnalyzerColumn : MarketAnalyzerColumnBase
	{
		public Indicators.BrivovikStatware.BrivovikCandles_V99 BrivovikCandles_V99()
		{
			return indicator.BrivovikCandles_V99(Input);
		}

		public Indicators.BrivovikStatware.BrivovikCandles_V99 BrivovikCandles_V99(ISeries<double> input )
		{
			return indicator.BrivovikCandles_V99(input);
		}
	}
}

namespace NinjaTrader.NinjaScript.Strategies
{
	public partial class Strategy : NinjaTrader.Gui.NinjaScript.StrategyRenderBase
	{
		public Indicators.BrivovikStatware.BrivovikCandles_V99 BrivovikCandles_V99()
		{
			return indicator.BrivovikCandles_V99(Input);
		}

		public Indicators.BrivovikStatware.BrivovikCandles_V99 BrivovikCandles_V99(ISeries<double> input )
		{
			return indicator.BrivovikCandles_V99(input);
		}
	}
}

#endregion

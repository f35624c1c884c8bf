/*
 * Feeds every bar's open, high, low, close, bar number and date into an external KCD engine, then
 * turns the engine's flags and values into two histogram plots, a peak marker plot, "K" text
 * markers, divergence lines, signal series and optional alerts. OnBarUpdate clears the per-call
 * flags and the signal series, loads the bar, and calls runKCD in one of two cases: after the
 * engine's kcd check passes for a new bar number (or on every call when SignalsInRealTime is on),
 * or after recomputing momentum in place when the bar number repeats. runKCD reads the engine's
 * state, writes the plots, draws markers and lines, and passes each signal to throwAlert. KCDVals,
 * divStartBars and the tag counters carry state from call to call. The engine must be built in the
 * DataLoaded state before the first OnBarUpdate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Media;

using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Core;
using NinjaTrader.NinjaScript.DrawingTools;

namespace NinjaTrader.NinjaScript.Indicators.BrivovikStatware
{
	/// <summary>
	/// Sorts the property groups in the settings grid by ascending key, so Parameters comes first,
	/// then Alerts, then Coloring and Text Size.
	/// </summary>
	[CategoryOrder("Alerts", 1000002)]
    [CategoryOrder("Coloring and Text Size", 5000001)]
    [CategoryOrder("Parameters", 1000001)]
    public class BrivovikCD : Indicator
    {
        /// <summary>
        /// Engine that does the indicator's calculations. It is built in DataLoaded from the
        /// settings fields below. runKCD only reads its properties after loadData and either kcd or
        /// computeMomentum have run for the current call.
        /// </summary>
        BrivovikCDExt.KCD mKCD;

        

		#region Variables
        /// <summary>
        /// When true, runKCD keeps every divergence line, including those the engine asks it to
        /// delete.
        /// </summary>
        bool showAllDivs = false;
        /// <summary>
        /// Switches all bar offsets from 1 to 0. It also makes OnBarUpdate test the engine at the
        /// current bar number rather than at the one before it.
        /// </summary>
        bool signalsInRealTime = false;
        bool DEBUG;
        /// <summary>
        /// Valid divergences are drawn in this brush and weak ones in the brush below; throwAlert
        /// reuses both as alert text colors.
        /// </summary>
        Brush divLineColor = Brushes.Red;
        Brush weakDivLineColor = Brushes.Red;
        Brush peakOutTextColor = Brushes.Red;
        Brush invalidPeakOutTextColor = Brushes.Gray;
        int peakOutTextSize = 12;
        /// <summary>
        /// The SlopeFilter property caps this at 1; it is cast to float for the engine.
        /// </summary>
        double slopeFilter = .01;
        /// <summary>
        /// It is multiplied by 100 before it reaches the engine, so the default 1.0 is passed as
        /// 100.
        /// </summary>
        double lineOfSight = 1.0;
        int tolerance = 2;
        int numBars = 55;
        /// <summary>
        /// Both peak settings are cast to float for the engine; their properties keep them at 1 or
        /// more.
        /// </summary>
        double peakStDev = 2.0;       
        double peakFixed = 90;        
        int shortCycle = 8;
        int longCycle = 65;
        int bridgeFilter = 2;
        bool newRule;

        /// <summary>
        /// Holds one histogram value per OnBarUpdate call. OnBarUpdate appends an entry first and
        /// runKCD then overwrites it. Indexing by CurrentBar matches bars only while there is one
        /// call per bar, as with the OnBarClose setting chosen in SetDefaults.
        /// </summary>
        List <float> KCDVals = new List<float>();
        float DLLid = 0.0f;
        /// <summary>
        /// On the first tick of each bar this takes the KCDVal left by the previous call, before
        /// KCDVal is reset to zero.
        /// </summary>
        float prevKCDVal = 0.0f;
        float KCDVal = 0.0f;
        bool peakOut = false;
        bool posD = false, negD = false;
        bool alrt = false;
 
        /// <summary>
        /// pivotSize, bridgePivot and sensitivity have no property. They reach the engine only
        /// through the constructor and keep these values.
        /// </summary>
        int KCDindex = 0;
        /// <summary>
        /// These record the tag number of the last divergence line and of the last text marker.
        /// </summary>
        int divThisBar = -1;
        int textThisBar = -1;
        int pivotSize = 1;
        int bridgePivot = 2;
        int sensitivity = 50;

        float dStart = 0.0f, dEnd = 0.0f, dHStart = 0.0f, dHEnd = 0.0f;

        bool hPeak = false, deleteLastTL = false;
        float newBar = 0;
        int delTag = 0;
        /// <summary>
        /// These counters supply the numeric part of the draw tags "KCDline" and "KPOtext". lineTag
        /// is incremented before it is used, so the first line is KCDline1.
        /// </summary>
        int lineTag = 0;
        int textTag = 0;

        /// <summary>
        /// Entry idx holds the engine's start bar for line tag idx + 1. Each lineTag increment
        /// appends exactly one entry, which keeps the pairing. An entry of -1 marks a line that has
        /// already been removed.
        /// </summary>
        List<int> divStartBars = new List<int>();

        int prevDivTag = 0;
        int prevTextTag = 0;
        bool peakPivotInsides = false;

        string uid = " ";

        /// <summary>
        /// Exposed to users as the PeakFilter property and passed to the engine as a double.
        /// </summary>
        double MinMomValue = 15.0;

        bool useOutsideRule = true;
        bool considerInsides = true;
        /// <summary>
        /// Passed to the engine constructor. Nothing in this class assigns it, so it holds the int
        /// default of 0.
        /// </summary>
        int bridgePeaks;
        int MaxBridgePeaks = 2;
        bool UseBridgeRules = true;
        float peakOutHisto;
        float peakOutPrice;
        bool isBridging = false;
        float pPeak = 0;
        float newbar = 0.0f;
        float kcdP = 0;
        float kcdMP = 0;
        int prevBarNum;

        /// <summary>
        /// The first OnBarUpdate sets this and swaps in a fresh divStartBars list.
        /// </summary>
        bool init = false;
        bool useNewRule = true;

        /// <summary>
        /// These are output series for other scripts. Each signal series is set to 0 on every call
        /// and to 1 on the bar where runKCD raises that signal. momentumPeaks receives the engine's
        /// hPeakDirection.
        /// </summary>
        Series<double> momentumPeaks;
        Series<double> bullKCDPeak;
        Series<double> bullWeakKCDPeak;
        Series<double> bearKCDPeak;
        Series<double> bearWeakKCDPeak;
        Series<double> bullDivergence;
        Series<double> bullWeakDivergence;
        Series<double> bearDivergence;
        Series<double> bearWeakDivergence;
		#endregion				
		
        /// <summary>
        /// SetDefaults fills in names, plot styles and alert defaults. DataLoaded clears the
        /// carried values, builds the engine from the current settings, creates the signal series
        /// and registers the vendor license check.
        /// </summary>
        protected override void OnStateChange()
        {
            if (State == State.SetDefaults)
            {
                Description = @"Brivovik Convergence Divergence v9.9.1";
                Name = "BrivovikCD";
                // The KCDVals indexing in OnBarUpdate and runKCD depends on this one-call-per-bar
                // setting.
                Calculate = NinjaTrader.NinjaScript.Calculate.OnBarClose;
                
                IsOverlay = false;
                DisplayInDataBox = true;
                DrawOnPricePanel = true;
                DrawHorizontalGridLines = true;
                DrawVerticalGridLines = true;
                PaintPriceMarkers = true;
                ScaleJustification = NinjaTrader.Gui.Chart.ScaleJustification.Right;

                IsSuspendedWhileInactive = false;

                // Plot order fixes Values[0], Values[1] and Values[2], which the KCDHisto,
                // KCDPeakOut and KCDPeak properties read. Reordering these lines changes what each
                // property returns.
                AddPlot(new Stroke(Brushes.Green), PlotStyle.Bar, "KCDHisto");
                AddPlot(new Stroke(Brushes.Magenta), PlotStyle.Bar, "KCDPeakOut");
                AddPlot(new Stroke(Brushes.Red), PlotStyle.TriangleRight, "KCDPeak");
                
                // Every alert starts off. Each sound name is later joined to the platform install
                // folder's sounds subfolder by throwAlert.
                BullishKCDpeakAlert = false;
	            BullishKCDpeakSound = @"Alert3.wav";
                BullishWeakKCDpeakAlert = false;
	            BullishWeakKCDpeakSound = @"Alert3.wav";
                BullishDivergenceAlert = false;
	            BullishDivergenceSound = @"Alert3.wav";
                BullishWeakDivergenceAlert = false;
	            BullishWeakDivergenceSound = @"Alert3.wav";

                BearishKCDpeakAlert = false;
	            BearishKCDpeakSound = @"Alert3.wav";
                BearishWeakKCDpeakAlert = false;
	            BearishWeakKCDpeakSound = @"Alert3.wav";
                BearishDivergenceAlert = false;
	            BearishDivergenceSound = @"Alert3.wav";
                BearishWeakDivergenceAlert = false;
	            BearishWeakDivergenceSound = @"Alert3.wav";

                AlertPriority = Priority.High;
                // Passed to each Alert call as the number of seconds before the same alert can
                // fire again.
                AlertResetSeconds = 30;

            }
            else if (State == State.DataLoaded)
            {
                // Clears values carried between calls, so a reload of the data does not start from
                // the state of the last run.
                DLLid = 0.0f;
                prevKCDVal = 0.0f;
                KCDVal = 0.0f;
                prevBarNum = 0;

                // Arguments are matched by position to the engine constructor, so their order must
                // not change. Doubles are cast to float where the engine expects it; for example,
                // lineOfSight 1.0 becomes 100f.
                mKCD = new BrivovikCDExt.KCD(this.pivotSize, this.considerInsides, this.bridgePeaks, this.bridgePivot, this.shortCycle, this.longCycle, this.tolerance, this.numBars, (float)this.slopeFilter, this.sensitivity, (float)(this.lineOfSight * 100.0), (float)this.peakStDev, (float)this.peakFixed, this.bridgeFilter, this.MinMomValue, this.useOutsideRule, this.bridgeFilter, this.UseBridgeRules, this.signalsInRealTime);

                // Each series is tied to this indicator's bars, so index 0 always refers to the
                // bar being processed.
                momentumPeaks = new Series<double>(this);
                bullKCDPeak = new Series<double>(this);
                bullWeakKCDPeak = new Series<double>(this);
                bearKCDPeak = new Series<double>(this);
                bearWeakKCDPeak = new Series<double>(this);
                bullDivergence = new Series<double>(this);
                bullWeakDivergence = new Series<double>(this);
                bearDivergence = new Series<double>(this);
                bearWeakDivergence = new Series<double>(this);

                // Registers the platform's vendor license check for this indicator.
                VendorLicense("ExampleVendor", "BrivovikStatware", "www.vendor.example", "support@vendor.example", null);
            }
        }

        /// <summary>
        /// Runs once per call for each bar. It resets per-call state, hands the bar to the engine,
        /// and then picks one of two paths: for a new bar number it calls runKCD when the engine's
        /// kcd check returns true. For a repeated bar number it recomputes momentum, sets the
        /// engine flags by hand and then calls runKCD.
        /// </summary>
        protected override void OnBarUpdate()
        {            
            // Clearing these first means a 1 can only come from a signal raised in this call.
            bullKCDPeak[0] = 0;
            bullWeakKCDPeak[0] = 0;
            bearKCDPeak[0] = 0;
            bearWeakKCDPeak[0] = 0;
            bullDivergence[0] = 0;
            bullWeakDivergence[0] = 0;
            bearDivergence[0] = 0;
            bearWeakDivergence[0] = 0;

            newRule = false;

            
            // Runs only on the first call. It starts divStartBars empty, so its positions line up
            // with lineTag from 1.
            if (!init)
            {
                init = true;
                this.divStartBars = new List<int>();
            }

            // With OnBarClose every call is a first tick, so prevKCDVal always takes the previous
            // call's value.
            if (IsFirstTickOfBar)
            {
                prevKCDVal = KCDVal;
            }

            // Flags and scratch values are cleared on every call, so nothing from the previous bar
            // leaks into this one.
            peakOut = false;
            posD = false;
            negD = false;
            alrt = false;
            KCDVal = 0.0f;
            dStart = 0.0f; dEnd = 0.0f;
            dHStart = 0.0f; dHEnd = 0.0f;

            hPeak = false;
            deleteLastTL = false;
            newbar = 0.0f;
            kcdP = 0.0f;

            kcdP = 0;
            isBridging = false;
            hPeak = false;
            pPeak = 0.0f;
            newbar = 0.0f;

            // The guard keeps the Close[2] lookup inside the loaded history.
            if (CurrentBar >= 3)
            {
                double cc1 = Math.Max(High[1], Math.Max(High[0], Close[2]));
                double cc0 = Math.Min(Low[1], Math.Min(Low[0], Close[2]));
            }
            
            int date, i;
            float momma, km, momentum, sk, em, sm, cm, smh;
            // Builds an eight-digit yyyyMMdd integer for the engine; a bar on the fifth of March
            // gives a number ending in 0305.
            date = int.Parse(Time[0].ToString("yyyyMMdd"));
            Time[0].ToShortTimeString(); 

            // The engine numbers bars from 1, so the first chart bar (CurrentBar 0) is passed as
            // bar 1.
            mKCD.loadData((float)Open[0], (float)High[0], (float)Low[0], (float)Close[0], CurrentBar + 1, date, Time[0]);

            // Appends this call's KCDVals slot before runKCD writes KCDVals[CurrentBar].
            this.KCDVals.Add(0.0f);

            // i is the same 1-based bar number that was handed to loadData.
            i = CurrentBar + 1;

            // The second test needs i of at least 4, that is CurrentBar 3 or more; at CurrentBar
            // 3, i is 4 and 4 - 1 - 3 = 0. Without real-time signals the check runs on the bar
            // before the current one, i - 1. With them it runs on i, which is why runKCD uses
            // offset 1 in one mode and 0 in the other.
            if ((i > prevBarNum || signalsInRealTime) && (i - 1 - 3) > -1)
            {
                if (!signalsInRealTime && mKCD.kcd(i - 1))
                    runKCD(i);

                if (signalsInRealTime && mKCD.kcd(i))
                    runKCD(i);
            }
            else if (i == prevBarNum)
            {
                // Needs i of at least 2, since i - 2 is passed as a list index.
                if ((i - 2) > -1)
                {
                    // Every output is set to zero before the call, because C# requires ref
                    // arguments to be assigned first.
                    momma = 0.0f; km = 0.0f; momentum = 0.0f;
                    sk = 0.0f; em = 0.0f;
                    sm = 0.0f;
                    cm = 0.0f; smh = 0.0f;
                    // The arguments are the current bar's number, the list indexes of the two bars
                    // before it, and its own index, as the engine signature expects.
                    mKCD.computeMomentum(ref momma, ref km, ref momentum, ref sk, ref em, ref sm, ref cm, ref smh, i, i - 2, i - 3, i - 1);                    
                   
                    // Pushes the recomputed value into the engine by hand. Clearing DeleteLastTL
                    // and Newbar makes runKCD skip line deletion and divergence drawing and treat
                    // this call as an update within the bar. PeakOut is set when em is at least
                    // sm.
                    mKCD.kxkcdval = sk;
                    mKCD.DeleteLastTL = false;
                    mKCD.Newbar = false;
                    if (em >= sm)
                        mKCD.PeakOut = true;
                    else
                        mKCD.PeakOut = false;
                    runKCD(i);
                }

            }

            // The next call compares its bar number with this one to tell a new bar from a repeat.
            prevBarNum = i;
        }


        /// <summary>
        /// Turns the engine's state after a kcd or computeMomentum pass into chart output. It
        /// stores and plots the histogram value, places the peak marker, draws "K" text markers and
        /// divergence lines, removes lines when the engine asks, and sets signal series and alerts.
        /// barNum is the 1-based bar number; subtracting engine bar positions from it gives barsAgo
        /// offsets.
        /// </summary>
        private void runKCD(int barNum)
        {
            // Range of bars 1 and 2 together with the close of bar 3, used to offset the text
            // markers from price. For example, highs of 105 and 107, a close of 104 and lows of
            // 100 and 102 give 107 - 100 = 7, so a marker sits 7 / 3, about 2.33, beyond the bar.
            // It stays 0 for the first three bars.
            double height = 0;
            if (CurrentBar >= 3)
                height = Math.Max(High[2], Math.Max(High[1], Close[3])) - Math.Min(Low[2], Math.Min(Low[1], Close[3]));

            // Relies on OnBarUpdate having already appended the slot at index CurrentBar.
            KCDVals[CurrentBar] = mKCD.kxkcdval;
            

            momentumPeaks[0] = mKCD.hPeakDirection;

            // In normal mode the peak is plotted two bars back, only when the engine reports a new
            // bar, which matches the one-bar lag of the kcd test. In real-time mode it is plotted
            // one bar back on every call.
            if (mKCD.HPeak && mKCD.Newbar && !signalsInRealTime)
            {
                KCDPeak[2] = mKCD.HPeakValue;
            }
            else if (mKCD.HPeak && signalsInRealTime)
            {
                KCDPeak[1] = mKCD.HPeakValue;
            }

            
            // A value goes into either the peak-out plot or the histogram plot, never both. That
            // lets the two plots show in different colors. A value an earlier tick left in the
            // other plot of the same bar is cleared first.
            int plotBar = signalsInRealTime || (mKCD.inRealTime && !mKCD.Newbar) ? 0 : 1;
            KCDHisto.Reset(plotBar);
            KCDPeakOut.Reset(plotBar);
            // Where the value goes: in live data without real-time signals, a new bar writes the
            // previous slot's stored value to bar 1 and a tick within the bar writes the engine
            // value to bar 0. Real-time signals always write to bar 0. Historical bars write this
            // call's stored value to bar 1.
            if (mKCD.PeakOut)
            {
                if (mKCD.inRealTime && !signalsInRealTime)
                {
                    if (mKCD.Newbar)
                    {
                        KCDPeakOut[1] = KCDVals[CurrentBar - 1];
                    }
                    else
                    {
                        KCDPeakOut[0] = mKCD.kxkcdval;
                    }
                }
                else if (signalsInRealTime)
                {
                    KCDPeakOut[0] = mKCD.kxkcdval;
                }
                else
                {
                    KCDPeakOut[1] = KCDVals[CurrentBar];
                }
            }
            else
            {
                if (mKCD.inRealTime && !signalsInRealTime)
                {
                    if (mKCD.Newbar)
                    {
                        KCDHisto[1] = KCDVals[CurrentBar - 1];
                    }
                    else
                    {
                        KCDHisto[0] = mKCD.kxkcdval;
                    }
                }
                else if (signalsInRealTime)
                {
                    KCDHisto[0] = mKCD.kxkcdval;
                }
                else
                {
                    KCDHisto[1] = KCDVals[CurrentBar];
                }
            }

            // A negative KcdP means there is no peak-out marker to draw. Otherwise the marker goes
            // KcdP + barLag bars back; barLag is 1 in normal mode to make up for testing bar i -
            // 1.
            if (mKCD.KcdP >= 0)
            {
                int barLag = 1;
                if(signalsInRealTime)
                    barLag = 0;

                string tag;
                string txt;
                int x;
                NinjaTrader.Gui.Tools.SimpleFont myFont;
                Brush outLineColor;
                bool autoScale;
                int yoff;
                System.Windows.TextAlignment alignment;

                // The tag takes the counter before the increment below, so the first marker is
                // KPOtext0 and each drawn marker gets the next number.
                tag = "KPOtext" + this.textTag.ToString();
                txt = "K";
                x = mKCD.KcdP + barLag;
                myFont = new NinjaTrader.Gui.Tools.SimpleFont("Arial", this.peakOutTextSize);
                outLineColor = Brushes.Transparent;
                autoScale = true;
                yoff = 0;
                alignment = System.Windows.TextAlignment.Center;
                
                // The sign of the stored value KcdMP bars back picks the side. For example, at
                // CurrentBar 100 with KcdMP 2 it reads KCDVals[98]. A negative value draws a
                // bullish marker below the low, a positive one a bearish marker above the high,
                // and zero draws nothing.
                if (KCDVals[this.CurrentBar - mKCD.KcdMP] < 0.0f)
                {
                    this.textTag++;
                    this.textThisBar = this.textTag;

                    // Checks the newest finished bar: bar 0 with real-time signals, bar 1
                    // otherwise. A valid bar gets the normal text color and the strong signal; any
                    // other bar gets the invalid color and the weak signal.
                    bool upBar = false;
                    if (signalsInRealTime)
                        upBar = IsValidUpBar(0);
                    else
                        upBar = IsValidUpBar(1);

                    // Puts the marker a third of the range below the low of the marker bar.
                    double yval = this.Low[mKCD.KcdP + barLag] - height / 3.0;

                    if (upBar)
                    {                        
                        // Auto-scaled text with no pixel offset, with a transparent outline and
                        // area; the last argument is the area opacity.
                        Draw.Text(this, tag, autoScale, txt, x, yval, yoff, this.peakOutTextColor, myFont, alignment, outLineColor, outLineColor, 10);                        
                        bullKCDPeak[0] = 1;

                        throwAlert(BrivovikCD_Signal.BullishKCDpeak, "Bullish KCDpeak");
                    }
                    else
                    {
                        Draw.Text(this, tag, autoScale, txt, x, yval, yoff, this.invalidPeakOutTextColor, myFont, alignment, outLineColor, outLineColor, 10);
                        bullWeakKCDPeak[0] = 1;
                        throwAlert(BrivovikCD_Signal.BullishWeakKCDpeak, "Bullish Weak KCDpeak");
                    }
                       
                }
                else if (KCDVals[this.CurrentBar - mKCD.KcdMP] > 0.0f)
                {
                    this.textTag++;
                    this.textThisBar = this.textTag;

                    bool validBar = false;
                    if (signalsInRealTime)
                        validBar = IsValidDownBar(0);
                    else
                        validBar = IsValidDownBar(1);

                    // Puts the marker a third of the range above the high of the marker bar.
                    double yval = this.High[mKCD.KcdP + barLag] + height / 3.0;

                    if (validBar)
                    {
                        Draw.Text(this, tag, autoScale, txt, x, yval, yoff, this.peakOutTextColor, myFont, alignment, outLineColor, outLineColor, 10);
                        bearKCDPeak[0] = 1;
                        throwAlert(BrivovikCD_Signal.BearishKCDpeak, "Bearish KCDpeak");
                    }
                    else
                    {
                        Draw.Text(this, tag, autoScale, txt, x, yval, yoff, this.invalidPeakOutTextColor, myFont, alignment, outLineColor, outLineColor, 10);
                        bearWeakKCDPeak[0] = 1;
                        throwAlert(BrivovikCD_Signal.BearishWeakKCDpeak, "Bearish Weak KCDpeak");
                    }                        
                }
            }           

            

            // Lines are removed only when ShowAllDivs is off and the engine is not bridging. The
            // engine's DivergeStart picks which line to remove.
            if (mKCD.DeleteLastTL == true)
            {
                if(this.showAllDivs == false && mKCD.IsBridging == false)
                {
                    int del;
                    del = mKCD.DivergeStart;
                    // Searches from the newest line backwards and removes only the first match.
                    // Its entry stays, marked as removed (no start bar is -1), so every entry keeps
                    // the position its tag was made from, and the next line takes a new tag.
                    for (int idx = this.divStartBars.Count - 1; idx >= 0; idx--)
                    {
                        if (this.divStartBars[idx] == del)
                        {
                            string lineID;
                            lineID = "KCDline" + (idx + 1).ToString();
                            RemoveDrawObject(lineID);
                            this.divStartBars[idx] = -1;
                            break;
                        }
                        
                    }                    
                }
            }

            // Divergences are handled only on a new bar. The tag increment and the divStartBars
            // entry happen even when bridging stops the line from being drawn, so tag numbers and
            // list positions stay paired.
            if (mKCD.Newbar == true)
            {
                if (mKCD.PosD == true || mKCD.NegD == true)
                {
                    this.lineTag++;
                    this.divThisBar = this.lineTag;

                    if (mKCD.PosD == true)
                    {
                        if (mKCD.IsBridging == false)
                        {
                            bool validBar = false;
                            // In real-time mode the confirm bar is shifted one bar nearer, to
                            // match the zero lag; for example, DivConfirmBar 3 checks bar 2. A
                            // confirm bar of 0 falls to the else branch and checks bar 0.
                            if (signalsInRealTime && mKCD.DivConfirmBar > 0)
                                validBar = IsValidDownBar(mKCD.DivConfirmBar - 1);
                            else
                                validBar = IsValidDownBar(mKCD.DivConfirmBar);

                            if (validBar)
                            {
                                // Engine bar numbers become barsAgo values by subtraction; with
                                // barNum 200 and DivergeStart 180, the line starts 20 bars back. A
                                // PosD divergence joins two highs. A valid down bar draws a solid
                                // line in the main color; otherwise a dashed line in the weak
                                // color is drawn.
                                Draw.Line(this, "KCDline" + lineTag.ToString(), true, barNum - mKCD.DivergeStart, High[barNum - mKCD.DivergeStart], barNum - mKCD.DivergeEnd, High[barNum - mKCD.DivergeEnd], this.divLineColor, DashStyleHelper.Solid, 2);
                                bearDivergence[0] = 1;
                                throwAlert(BrivovikCD_Signal.BearishDivergence, "Bearish BrivovikCD Divergence");
                            }
                            else 
                            {
                                Draw.Line(this, "KCDline" + lineTag.ToString(), true, barNum - mKCD.DivergeStart, High[barNum - mKCD.DivergeStart], barNum - mKCD.DivergeEnd, High[barNum - mKCD.DivergeEnd], this.weakDivLineColor, DashStyleHelper.Dash, 2);
                                bearWeakDivergence[0] = 1;
                                throwAlert(BrivovikCD_Signal.BearishWeakDivergence, "Bearish Weak BrivovikCD Divergence");
                            }
                        }
                    }                        
                    else if (mKCD.NegD == true && mKCD.IsBridging == false)
                    {
                        bool validBar = false;

                        if (signalsInRealTime && mKCD.DivConfirmBar > 0)
                            validBar = IsValidUpBar(mKCD.DivConfirmBar - 1);
                        else
                            validBar = IsValidUpBar(mKCD.DivConfirmBar);

                        if (validBar)
                        {
                            // A NegD divergence joins two lows, and the confirm bar must close at
                            // or above its open for the solid, strong version.
                            Draw.Line(this, "KCDline" + lineTag.ToString(), true, barNum - mKCD.DivergeStart, Low[barNum - mKCD.DivergeStart], barNum - mKCD.DivergeEnd, Low[barNum - mKCD.DivergeEnd], this.divLineColor, DashStyleHelper.Solid, 2);
                            bullDivergence[0] = 1;
                            throwAlert(BrivovikCD_Signal.BullishDivergence, "Bullish BrivovikCD Divergence");
                        }
                        else
                        {
                            Draw.Line(this, "KCDline" + lineTag.ToString(), true, barNum - mKCD.DivergeStart, Low[barNum - mKCD.DivergeStart], barNum - mKCD.DivergeEnd, Low[barNum - mKCD.DivergeEnd], this.weakDivLineColor, DashStyleHelper.Dash, 2);
                            bullWeakDivergence[0] = 1;
                            throwAlert(BrivovikCD_Signal.BullishWeakDivergence, "Bullish Weak BrivovikCD Divergence");
                        }                            
                    }

                    // Stores the start bar at the position that matches this line's tag, for later
                    // removal by DivergeStart.
                    divStartBars.Add(mKCD.DivergeStart);
                }
            }
        }

        

        /// <summary>
        /// Raises a platform alert for the given signal only if that signal's alert setting is on.
        /// Since signal holds one enum value, at most one branch fires. The sound path is the
        /// install folder's sounds subfolder plus the chosen file. The alert uses a black
        /// background and the same brush as the chart item the signal drew.
        /// </summary>
        private void throwAlert(BrivovikCD_Signal signal, String msg)
        {
            if (this.BullishKCDpeakAlert && signal == BrivovikCD_Signal.BullishKCDpeak)
            {
                Alert(msg, this.AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + this.BullishKCDpeakSound, this.AlertResetSeconds, Brushes.Black, this.peakOutTextColor);
            }
            if (this.BullishWeakKCDpeakAlert && signal == BrivovikCD_Signal.BullishWeakKCDpeak)
            {
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BullishWeakKCDpeakSound, AlertResetSeconds, Brushes.Black, this.invalidPeakOutTextColor);
            }
            if (this.BullishDivergenceAlert && signal == BrivovikCD_Signal.BullishDivergence)
            {
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BullishDivergenceSound, AlertResetSeconds, Brushes.Black, this.divLineColor);
            }
            if (this.BullishWeakDivergenceAlert && signal == BrivovikCD_Signal.BullishWeakDivergence)
            {
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BullishWeakDivergenceSound, AlertResetSeconds, Brushes.Black, this.weakDivLineColor);
            }
            if (this.BearishKCDpeakAlert && signal == BrivovikCD_Signal.BearishKCDpeak)
            {
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BearishKCDpeakSound, AlertResetSeconds, Brushes.Black, this.peakOutTextColor);    
            }
            if (this.BearishWeakKCDpeakAlert && signal == BrivovikCD_Signal.BearishWeakKCDpeak)
            {
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BearishWeakKCDpeakSound, AlertResetSeconds, Brushes.Black, this.invalidPeakOutTextColor);
            }
            if (this.BearishDivergenceAlert && signal == BrivovikCD_Signal.BearishDivergence)
            {
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BearishDivergenceSound, AlertResetSeconds, Brushes.Black, this.divLineColor);
            }
            if (this.BearishWeakDivergenceAlert && signal == BrivovikCD_Signal.BearishWeakDivergence)
            {
                Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + BearishWeakDivergenceSound, AlertResetSeconds, Brushes.Black, this.weakDivLineColor);
            }
        }

        /// <summary>
        /// Returns true when the close is at or above the open, so a bar with equal open and close
        /// counts as both up and down.
        /// </summary>
        private bool IsValidUpBar(int index)
        {
            if (Open[index] > Close[index])
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns true when the close is at or below the open.
        /// </summary>
        private bool IsValidDownBar(int index)
        {
            if (Open[index] < Close[index])
                return false;
            else
                return true;
        }

        #region Series 
        /// <summary>
        /// Plot series map to Values in AddPlot order. Browsable(false) and XmlIgnore keep these
        /// outputs out of the settings grid and out of saved settings.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public Series<double> KCDHisto { get { return Values[0]; } }
        [Browsable(false), XmlIgnore]
        public Series<double> KCDPeakOut { get { return Values[1]; } }
        [Browsable(false), XmlIgnore]
        public Series<double> KCDPeak { get { return Values[2]; } }
        [Browsable(false), XmlIgnore]
        public Series<double> BullKCDPeak { get { return bullKCDPeak; } }
        [Browsable(false), XmlIgnore]
        public Series<double> BullWeakKCDPeak { get { return bullWeakKCDPeak; } }
        [Browsable(false), XmlIgnore]
        public Series<double> BearKCDPeak { get { return bearKCDPeak; } }
        [Browsable(false), XmlIgnore]
        public Series<double> BearWeakKCDPeak { get { return bearWeakKCDPeak; } }
        [Browsable(false), XmlIgnore]
        public Series<double> BullDivergence { get { return bullDivergence; } }
        [Browsable(false), XmlIgnore]
        public Series<double> BullWeakDivergence { get { return bullWeakDivergence; } }
        [Browsable(false), XmlIgnore]
        public Series<double> BearDivergence { get { return bearDivergence; } }
        [Browsable(false), XmlIgnore]
        public Series<double> BearWeakDivergence { get { return bearWeakDivergence; } }
        [Browsable(false), XmlIgnore]
        public Series<double> MomentumPeaks { get { return momentumPeaks; } }
        #endregion

        #region Properties


        /// <summary>
        /// Brushes cannot be saved to XML directly, so each one is ignored here and saved through
        /// the string property that follows it.
        /// </summary>
        [XmlIgnore]
        [Description("Divergence Line Color")]
        [Category("Coloring and Text Size")]
        public Brush DivLineColor
        {
            get { return divLineColor; }
            set { divLineColor = value; }
        }

        /// <summary>
        /// Hidden string form of the brush, used only for saving and loading settings.
        /// </summary>
        [Browsable(false)]
        public string DivLineColorSerialize
        {
            get { return Serialize.BrushToString(divLineColor); }
            set { divLineColor = Serialize.StringToBrush(value); }
        }    

        [XmlIgnore]
        [Description("Weak Divergence Line Color")]
        [Category("Coloring and Text Size")]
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

        [XmlIgnore]
        [Description("Peak Out Signal Text Color on a Valid Bar")]
        [Category("Coloring and Text Size")]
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

        [XmlIgnore]
        [Description("Peak Out Signal Text Color on an Invalid Bar")]
        [Category("Coloring and Text Size")]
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
        /// Font size in points for the "K" text markers.
        /// </summary>
        [Description("Peak Out Signal Text Size")]
        [Category("Coloring and Text Size")]
        public int PeakOutTextSize
        {
            get { return peakOutTextSize; }
            set { peakOutTextSize = value; }
        }

        /// <summary>
        /// Part of the cache key in the generated code, like every NinjaScriptProperty below.
        /// </summary>
        [NinjaScriptProperty]
        [Description("Show All Divergences")]
        [Category("Parameters")]
        public bool ShowAllDivs
        {
            get { return showAllDivs; }
            set { showAllDivs = value; }
        }

        [NinjaScriptProperty]
        [Description("Momentum Slope Filter")]
        [Category("Parameters")]
        public double SlopeFilter
        {
            get { return slopeFilter; }
            // Caps the value at 1 with no lower bound; 1.5 is stored as 1 and -0.2 stays -0.2.
            set { slopeFilter = Math.Min(1, value); }
        }

        [NinjaScriptProperty]
        [Description("Divergence Line Of Sight Tolerance")]
        [Category("Parameters")]
        public Int32 Tolerance
        {
            get { return tolerance; }
            // Values below 1 are raised to 1; for example, 0 is stored as 1. NumBars, PeakStdDev,
            // PeakFixed, ShortCycle and LongCycle use the same rule.
            set { tolerance = Math.Max(1, value); }
        }

        [NinjaScriptProperty]
        [Description("Max Divergence Lengths")]
        [Category("Parameters")]
        public Int32 NumBars
        {
            get { return numBars; }
            set { numBars = Math.Max(1, value); }
        }

        [NinjaScriptProperty]
        [Description("PeakOut Standard Deviations")]
        [Category("Parameters")]
        public double PeakStdDev
        {
            get { return peakStDev; }
            set { peakStDev = Math.Max(1, value); }
        }

        [NinjaScriptProperty]
        [Description("Fixed Peak Line")]
        [Category("Parameters")]
        public double PeakFixed
        {
            get { return peakFixed; }
            set { peakFixed = Math.Max(1, value); }
        }

        [NinjaScriptProperty]
        [Description("Short Internal Cycle")]
        [Category("Parameters")]
        public Int32 ShortCycle
        {
            get { return shortCycle; }
            set { shortCycle = Math.Max(1, value); }
        }

        [NinjaScriptProperty]
        [Description("Long Internal Cycle")]
        [Category("Parameters")]
        public Int32 LongCycle
        {
            get { return longCycle; }
            set { longCycle = Math.Max(1, value); }
        }

        [NinjaScriptProperty]
        [Description("Number of KSW2 price peaks for Bridging check")]
        [Category("Parameters")]
        public int BridgeFilter
        {
            // Unlike its neighbors this has no clamp. It is passed to the engine in two argument
            // positions.
            get { return bridgeFilter; }
            set { bridgeFilter = value; }
        }


        [NinjaScriptProperty]
        [Description("Minimum value for a peak to be consididered")]
        [Category("Parameters")]
        public double PeakFilter
        {
            // Backed by MinMomValue, which the engine receives as a double.
            get { return MinMomValue; }
            set { MinMomValue = value; }
        }

        [NinjaScriptProperty]
        [Description("Signals indicator in real time")]
        [Category("Parameters")]
        public bool SignalsInRealTime
        {
            // Changes bar offsets throughout runKCD and which bar number OnBarUpdate tests. It is
            // read only when the engine is built, so changing it requires the data to load again.
            get { return signalsInRealTime; }
            set { signalsInRealTime = value; }
        }

        

        #region Alert Stuff 

        #region Bullish

        /// <summary>
        /// Each signal has an on/off switch and a sound file name. The Order values 0 to 17 set
        /// their display order inside the Alerts group.
        /// </summary>
        [Display(Name = "Bullish KCDpeak", GroupName = "Alerts", Order = 0, ResourceType = typeof(Custom.Resource))]
        public bool BullishKCDpeakAlert
        { get; set; }

        [Display(Name = "Bullish KCDpeak Sound", GroupName = "Alerts", Order = 1, ResourceType = typeof(Custom.Resource))]
        public string BullishKCDpeakSound
        { get; set; }

        [Display(Name = "Bullish Weak KCDpeak", GroupName = "Alerts", Order = 2, ResourceType = typeof(Custom.Resource))]
        public bool BullishWeakKCDpeakAlert
        { get; set; }

        [Display(Name = "Bullish Weak KCDpeak Sound", GroupName = "Alerts", Order = 3, ResourceType = typeof(Custom.Resource))]
        public string BullishWeakKCDpeakSound
        { get; set; }

        [Display(Name = "Bullish Divergence", GroupName = "Alerts", Order = 4, ResourceType = typeof(Custom.Resource))]
        public bool BullishDivergenceAlert
        { get; set; }

        [Display(Name = "Bullish Divergence Sound", GroupName = "Alerts", Order = 5, ResourceType = typeof(Custom.Resource))]
        public string BullishDivergenceSound
        { get; set; }

        [Display(Name = "Bullish Weak Divergence", GroupName = "Alerts", Order = 6, ResourceType = typeof(Custom.Resource))]
        public bool BullishWeakDivergenceAlert
        { get; set; }

        [Display(Name = "Bullish Weak Divergence Sound", GroupName = "Alerts", Order = 7, ResourceType = typeof(Custom.Resource))]
        public string BullishWeakDivergenceSound
        { get; set; }

        #endregion

        #region Bearish

        [Display(Name = "Bearish KCDpeak", GroupName = "Alerts", Order = 8, ResourceType = typeof(Custom.Resource))]
        public bool BearishKCDpeakAlert
        { get; set; }

        [Display(Name = "Bearish KCDpeak Sound", GroupName = "Alerts", Order = 9, ResourceType = typeof(Custom.Resource))]
        public string BearishKCDpeakSound
        { get; set; }

        [Display(Name = "Bearish Weak KCDpeak", GroupName = "Alerts", Order = 10, ResourceType = typeof(Custom.Resource))]
        public bool BearishWeakKCDpeakAlert
        { get; set; }

        [Display(Name = "Bearish Weak KCDpeak Sound", GroupName = "Alerts", Order = 11, ResourceType = typeof(Custom.Resource))]
        public string BearishWeakKCDpeakSound
        { get; set; }

        [Display(Name = "Bearish Divergence", GroupName = "Alerts", Order = 12, ResourceType = typeof(Custom.Resource))]
        public bool BearishDivergenceAlert
        { get; set; }

        [Display(Name = "Bearish Divergence Sound", GroupName = "Alerts", Order = 13, ResourceType = typeof(Custom.Resource))]
        public string BearishDivergenceSound
        { get; set; }

        [Display(Name = "Bearish Weak Divergence", GroupName = "Alerts", Order = 14, ResourceType = typeof(Custom.Resource))]
        public bool BearishWeakDivergenceAlert
        { get; set; }

        [Display(Name = "Bearish Weak Divergence Sound", GroupName = "Alerts", Order = 15, ResourceType = typeof(Custom.Resource))]
        public string BearishWeakDivergenceSound
        { get; set; }

        #endregion
        // Alert Priority
        [Display(Name = "Priority Level", GroupName = "Alerts", Order = 16, ResourceType = typeof(Custom.Resource))]
        public Priority AlertPriority
        { get; set; }

        /// <summary>
        /// Sets how many seconds must pass before the same alert can fire again; every Alert call
        /// in throwAlert uses it.
        /// </summary>
        [Display(Name = "Alert Reset Seconds", GroupName = "Alerts", Order = 17, ResourceType = typeof(Custom.Resource))]
        public int AlertResetSeconds
        { get; set; }

        /// <summary>
        /// runKCD passes one of these to throwAlert, which sends it to the matching alert switch.
        /// </summary>
        public enum BrivovikCD_Signal { BullishKCDpeak, BearishKCDpeak, BullishWeakKCDpeak, BearishWeakKCDpeak,
                             BullishDivergence, BearishDivergence, BullishWeakDivergence, BearishWeakDivergence };



        #endregion

        #endregion
    }
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		/// <summary>
		/// Holds the instances created through the methods below, so later calls can reuse them.
		/// </summary>
		private BrivovikStatware.BrivovikCD[] cacheBrivovikCD;
		/// <summary>
		/// Uses the calling script's own Input series.
		/// </summary>
		public BrivovikStatware.BrivovikCD BrivovikCD(bool showAllDivs, double slopeFilter, Int32 tolerance, Int32 numBars, double peakStdDev, double peakFixed, Int32 shortCycle, Int32 longCycle, int bridgeFilter, double peakFilter, bool signalsInRealTime)
		{
			return BrivovikCD(Input, showAllDivs, slopeFilter, tolerance, numBars, peakStdDev, peakFixed, shortCycle, longCycle, bridgeFilter, peakFilter, signalsInRealTime);
		}

		/// <summary>
		/// Returns an existing instance whose eleven NinjaScriptProperty values and input all
		/// match. Otherwise it creates a new instance and adds it to the cache. Colors, text size
		/// and alert settings are not compared, so they do not affect which instance is reused.
		/// </summary>
		public BrivovikStatware.BrivovikCD BrivovikCD(ISeries<double> input, bool showAllDivs, double slopeFilter, Int32 tolerance, Int32 numBars, double peakStdDev, double peakFixed, Int32 shortCycle, Int32 longCycle, int bridgeFilter, double peakFilter, bool signalsInRealTime)
		{
			if (cacheBrivovikCD != null)
				for (int idx = 0; idx < cacheBrivovikCD.Length; idx++)
					if (cacheBrivovikCD[idx] != null && cacheBrivovikCD[idx].ShowAllDivs == showAllDivs && cacheBrivovikCD[idx].SlopeFilter == slopeFilter && cacheBrivovikCD[idx].Tolerance == tolerance && cacheBrivovikCD[idx].NumBars == numBars && cacheBrivovikCD[idx].PeakStdDev == peakStdDev && cacheBrivovikCD[idx].PeakFixed == peakFixed && cacheBrivovikCD[idx].ShortCycle == shortCycle && cacheBrivovikCD[idx].LongCycle == longCycle && cacheBrivovikCD[idx].BridgeFilter == bridgeFilter && cacheBrivovikCD[idx].PeakFilter == peakFilter && cacheBrivovikCD[idx].SignalsInRealTime == signalsInRealTime && cacheBrivovikCD[idx].EqualsInput(input))
						return cacheBrivovikCD[idx];
			return CacheIndicator<BrivovikStatware.BrivovikCD>(new BrivovikStatware.BrivovikCD(){ ShowAllDivs = showAllDivs, SlopeFilter = slopeFilter, Tolerance = tolerance, NumBars = numBars, PeakStdDev = peakStdDev, PeakFixed = peakFixed, ShortCycle = shortCycle, LongCycle = longCycle, BridgeFilter = bridgeFilter, PeakFilter = peakFilter, SignalsInRealTime = signalsInRealTime }, input, ref cacheBrivovikCD);
		}
	}
}

#endregion

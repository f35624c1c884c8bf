/*
 * Turns a stream of OHLC bars into per-bar long and short permission classes and entry flags.
 * Callers feed each bar to loadData, which appends it, replaces the forming bar or restarts the
 * list, and then call kees with the same bar number. kees reads indicator values that earlier kees
 * calls stored on earlier bars, so bars have to go through it in order. For each bar it computes a
 * 21-bar stochastic, the permls96C permission code, an RSI-minus-average value and a momentum
 * value from MomentumEngine, and combines them by vote in PermissionBarV94. When runTextMarkers is
 * set, it also takes swing pivots from FennoVik.KSW, which is built over the same data list passed
 * by ref, and runs the long and short marker rules that set Lbuy, Sbuy, LSIG_81 and SSIG_81 and
 * store them on the bar.
 */
using System;
using System.Collections.Generic;
using NORNEBEX;

namespace LanraRen {
	/// <summary>
	/// The public flags, peak distances and permission copies are rewritten by each kees call, so
	/// they describe only the latest bar processed.
	/// </summary>
	internal class KEES {
		/// <summary>
		/// Bars in arrival order; kees indexes them as barNum - 1, so bar 20 is looked for at index
		/// 19.
		/// </summary>
		private List<NorneBex> data = new List<NorneBex>();
		/// <summary>
		/// Running state handed to MomentumEngine.computeKCDMomentum on every kees call; nothing
		/// else here touches it.
		/// </summary>
		private List<MOM_VALUES> mom = new List<MOM_VALUES>();
		public float MACDvalue;
		public float RSIvalue;
		public float percK;
		public float percD;
		public float permK;
		public float permD;
		/// <summary>
		/// Set at the start of each kees call for bar numbers above 1; the marker rules let an
		/// enabled outside kind add a signal and keep such bars out of the confirmation walk.
		/// </summary>
		public bool outside_reversal;
	    public bool outside_same;
	    
	    /// <summary>
	    /// Constructor switches deciding whether outside_reversal and outside_same may create
	    /// signals in the marker rules.
	    /// </summary>
	    private bool OutsideReversalOn;
	    private bool OutsideSameOn;
	    
	    //================
		//for live data
		private bool inRealTime;
		//================
		public int prevPermCode;
		//================
		public bool UpC {get {return upC;} set {upC = value;} }
		public bool DownC {get {return downC;} set {downC = value;} }
		//--------
		public bool lperm1 {get {return Lperm1;} set {Lperm1 = value;} }
		public bool lperm2 {get {return Lperm2;} set {Lperm2 = value;} }
		public bool lperm3 {get {return Lperm3;} set {Lperm3 = value;} }
		public bool lbuy {get {return Lbuy;} set {Lbuy = value;} }
		/// <summary>
		/// Number of bars back from the current bar to the nearest KPIhigh, or -42 when none lies
		/// in the search window; LPeak does the same for KPIlow.
		/// </summary>
		public float HPeak {get {return hPeak;} set {hPeak = value;} }
		public bool lSIG_81 {get {return LSIG_81;} set {LSIG_81 = value;} }
		//-------
		public bool sperm1 {get {return Sperm1;} set {Sperm1 = value;} }
		public bool sperm2 {get {return Sperm2;} set {Sperm2 = value;} }
		public bool sperm3 {get {return Sperm3;} set {Sperm3 = value;} }
		public bool sbuy {get {return Sbuy;} set {Sbuy = value;} }
		public float LPeak {get {return lPeak;} set {lPeak = value;} }
		public bool sSIG_81 {get {return SSIG_81;} set {SSIG_81 = value;} }
		//-------
		public float FxRet {get {return fxRet;} set {fxRet = value;} }
		public bool IsInitSig {get {return isInitSig;} set {isInitSig = value;} }
		public bool TBSret {get {return tBSret;} set {tBSret = value;} }
		public bool Newbar {get {return newbar;} set {newbar = value;} }
		public int A13Solution {get {return a13Solution;} set {a13Solution = value;} }
		//=========

		private bool upC = false;
		private bool downC = false;

		private bool Lperm1;
		private bool Lperm2;
		private bool Lperm3;
		private bool Lbuy;
		private float hPeak;
		private bool LSIG_81;
		private bool Sperm1;
		private bool Sperm2;
		private bool Sperm3;
		private bool Sbuy;
		private float lPeak;
		private bool SSIG_81;
		private float fxRet;
		private bool isInitSig;
		private bool tBSret;

		/// <summary>
		/// Swing engine run over the data list; loadData replaces it with a fresh instance when it
		/// restarts the list.
		/// </summary>
		private FennoVik.KSW mKSW = null;

		private int barNum = 0;
		/// <summary>
		/// Length and multiplier for permls96C; their product plus 23 also bounds the peak-distance
		/// search at the end of kees.
		/// </summary>
		private int PSlength = 0;
		private int PSMult = 0;
		private int FXEntryRule;
		/// <summary>
		/// Normalised by the constructor: an even value is raised by one and an odd value below 3
		/// becomes 3.
		/// </summary>
		private int PullBackPeaks = 0;
		/// <summary>
		/// Clamped to 2..12 by the constructor and used as the loop bound in thirdClassStructure;
		/// t3rdMoves is the count of true moves that method needs.
		/// </summary>
		private int t3rdType;
		private int t3rdMoves;
		private int KPIPeak;
		private int pivotSize;
		private bool r3rdClass;
		private bool reversal1stEntry;
		private bool alternateSignals;

		private bool KEESLong = false;
		private bool prevBuy = false;
		private bool prevLBuy = false;
		private bool prevSBuy = false;
		/// <summary>
		/// Signal pattern of the previous kees call made with runTextMarkers; the outside-bar rules
		/// refuse a new signal while any flag on that side is true.
		/// </summary>
		private bool prevSig1L = false;
		private bool prevSig1S = false;
		private bool prevSig2L = false;
		private bool prevSig2S = false;
		private bool prevSig3L = false;
		private bool prevSig3S = false;
		private bool prevLong2 = false;
		private bool prevShort2 = false;
		private bool prevUpMove = false;
		private bool prevDownMove = false;
		private bool prev2UpMove = false;
		private bool prev2DownMove = false;
		private bool prev3UpMove = false;
		private bool prev3DownMove = false;
		private bool prev4UpMove = false;
		private bool prev4DownMove = false;
		private bool prev5UpMove = false;
		private bool prev5DownMove = false;
		private bool prevPermLong = false;
		private bool prevPermShort = false;
		private bool prevLDiff = false;
		private bool prevSDiff = false;
		private bool prev2LDiff = false;
		private bool prev2SDiff = false;
		private bool prev3Lperm = false;
		private bool prev23Lperm = false;
		private bool prev3Sperm = false;
		private bool prev23Sperm = false;
		//variables to save off to temp
		private bool tempprevBuy = false;
		private bool tempprevLBuy = false;
		private bool tempprevSBuy = false;
		private bool tempprevSig1L = false;
		private bool tempprevSig1S = false;
		private bool tempprevSig2L = false;
		private bool tempprevSig2S = false;
		private bool tempprevSig3L = false;
		private bool tempprevSig3S = false;
		private bool tempprevLong2 = false;
		private bool tempprevShort2 = false;
		private bool tempprevUpMove = false;
		private bool tempprevDownMove = false;
		private bool tempprev2UpMove = false;
		private bool tempprev2DownMove = false;
		private bool tempprev3UpMove = false;
		private bool tempprev3DownMove = false;
		private bool tempprev4UpMove = false;
		private bool tempprev4DownMove = false;
		private bool tempprev5UpMove = false;
		private bool tempprev5DownMove = false;
		private bool tempprevPermLong = false;
		private bool tempprevPermShort = false;
		private bool tempprevLDiff = false;
		private bool tempprevSDiff = false;
		private bool tempprev2LDiff = false;
		private bool tempprev2SDiff = false;
		private bool tempprev3Lperm = false;
		private bool tempprev23Lperm = false;
		private bool tempprev3Sperm = false;
		private bool tempprev23Sperm = false;
		//end variables to save off for temp

		public bool permStoLong = false;
		public bool permStoShort = false;

		private bool useInsides;
		/// <summary>
		/// EMA weights for MACDdiff, computed on its first call as 2/(n+1); for 12 bars that is
		/// 2/13, about 0.154.
		/// </summary>
		private float fFactor;
		private float sFactor;
		private float avgFactor;
		private float curMACD;
		private float MACD;
		private float fMACD;
		private float sMACD;
		/// <summary>
		/// Float used as a first-call marker by MACDdiff: below 1 it seeds the averages, and it is
		/// then set to 2.
		/// </summary>
		private float callNum;
		//========
		//RSI
		private float upAvg;
		private float downAvg;
		//========
		private float prevKXPermK;
		private float prev2KXPermK;
		//temp vars
		private float tempprevKXPermK;
		private float tempprev2KXPermK;
		//=========
		private float prevUpAvg;
		private float prevDownAvg;
		//---
		private int lastRSIbar = 0;
		public string keesDebugString = null;

		/// <summary>
		/// True when kees found barNum stored at index barNum - 1, or when barNum is 1.
		/// </summary>
		private bool newbar = false;

		private int a13Solution = 0;

		/// <summary>
		/// Stores the settings, normalises PullBackPeaks and t3rdType, and builds the swing engine
		/// over the still-empty data list; history flags start false and averages start at zero.
		/// </summary>
		public KEES(int ps, int PermStoLen, int PermStoMult, int FXRule, bool r3rdCl, int PBP, bool inside, bool R1E, int type3, int moves3, bool altSigs, bool OutsideReversalOn, bool OutsideSameOn) {
			this.OutsideReversalOn = OutsideReversalOn;
		    this.OutsideSameOn = OutsideSameOn;
		    
			pivotSize = ps;
			PSlength = PermStoLen;
			PSMult = PermStoMult;
			FXEntryRule = FXRule;
			r3rdClass = r3rdCl;
			PullBackPeaks = PBP;
			// Example: 4 becomes 5, 6 becomes 7 and 1 becomes 3, while 3 and 5 are kept.
			if (PullBackPeaks%2 != 1) PullBackPeaks += 1; else if (PullBackPeaks < 3) PullBackPeaks = 3;
			reversal1stEntry = R1E;
			alternateSignals = altSigs;
			t3rdType = type3;
			// Example: 0 becomes 2 and 15 becomes 12.
			if (t3rdType < 2) t3rdType = 2; else if (t3rdType > 12) t3rdType = 12;
			t3rdMoves = moves3;			
			prevBuy = false;
			prevLBuy = false;
			prevSBuy = false;
			prevSig1L = false;
			prevSig1S = false;
			prevSig2L = false;
			prevSig2S = false;
			prevSig3L = false;
			prevSig3S = false;
			prevLong2 = false;
			prevShort2 = false;
			prevUpMove = false;
			prevDownMove = false;
			prev2UpMove = false;
			prev2DownMove = false;
			prev3UpMove = false;
			prev3DownMove = false;
			prev4UpMove = false;
			prev4DownMove = false;
			prev5UpMove = false;
			prev5DownMove = false;
			prevPermLong = false;
			prevPermShort = false;
			prevLDiff = false;
			prevSDiff = false;
			prev2LDiff = false;
			prev2SDiff = false;
			prev3Lperm = false;
			prev23Lperm = false;
			prev3Sperm = false;
			prev23Sperm = false;
			fFactor = 0;
			sFactor = 0;
			avgFactor = 0;
			curMACD = 0;
			MACD = 0;
			fMACD = 0;
			sMACD = 0;
			callNum = 0;
			upAvg = 0;
			downAvg = 0;
			prevKXPermK = 0;
			prev2KXPermK = 0;
			prevUpAvg = 0;
			prevDownAvg = 0;
			//temp vars
			tempprevBuy = false;
			tempprevLBuy = false;
			tempprevSBuy = false;
			tempprevSig1L = false;
			tempprevSig1S = false;
			tempprevSig2L = false;
			tempprevSig2S = false;
			tempprevSig3L = false;
			tempprevSig3S = false;
			tempprevLong2 = false;
			tempprevShort2 = false;
			tempprevUpMove = false;
			tempprevDownMove = false;
			tempprev2UpMove = false;
			tempprev2DownMove = false;
			tempprev3UpMove = false;
			tempprev3DownMove = false;
			tempprev4UpMove = false;
			tempprev4DownMove = false;
			tempprev5UpMove = false;
			tempprev5DownMove = false;
			tempprevPermLong = false;
			tempprevPermShort = false;
			tempprevLDiff = false;
			tempprevSDiff = false;
			tempprev2LDiff = false;
			tempprev2SDiff = false;
			tempprev3Lperm = false;
			tempprev23Lperm = false;
			tempprev3Sperm = false;
			tempprev23Sperm = false;
			tempprevKXPermK = 0;
			tempprev2KXPermK = 0;
			//end temp vars
			mKSW = new FennoVik.KSW(pivotSize, inside, ref data);

			inRealTime = false;

			prevPermCode = 0;

			useInsides = inside;
		}

		/// <summary>
		/// Returns true once a bar has been appended, replaced or used to restart the list; the
		/// very first bar returns false.
		/// </summary>
		public bool loadData(float open, float high, float low, float close, int barNum, int date) {
			bool retVal = false;

			// The first bar must arrive as bar number 1 on an empty list; it is stored and the
			// call reports false.
			if (barNum == 1 && data.Count == 0) {
				data.Add(new NorneBex(open, high, low, close, barNum));
				return retVal;
			}
			// Same number as the last stored bar: the forming bar is replaced in place, and the
			// object is marked as running in real time.
			if (data[data.Count - 1].BarNum ==  barNum) {
				data[data.Count - 1] = new NorneBex(open, high, low, close, barNum);
				if (data[data.Count - 1].Open != open) data[data.Count - 1].Open = open;
				if (data[data.Count - 1].High != high) data[data.Count - 1].High = high;
				if (data[data.Count - 1].Low != low) data[data.Count - 1].Low = low;
				if (data[data.Count - 1].Close != close) data[data.Count - 1].Close = close;
				inRealTime = true;
				return true;
			} else if (data[data.Count - 1].BarNum < barNum) {
				data.Add(new NorneBex(open, high, low, close, barNum));
				return true;
			} else if (data[data.Count - 1].BarNum > barNum) {
				data = new List<NorneBex>();
				data.Add(new NorneBex(open, high, low, close, barNum));
				// The swing engine restarts on the new list; the old one holds the discarded bars.
				mKSW = new FennoVik.KSW(pivotSize, useInsides, ref data);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Processes one bar already stored by loadData. It classifies the bar's shape and colour,
		/// updates pivot marks, computes the four votes for PermissionBarV94, runs the marker rules
		/// when runTextMarkers is set, and stores the flags on the bar. Returns true only past bar
		/// 42.
		/// </summary>
		public bool kees(int barNum, int a13solution, bool runTextMarkers) {

			permStoLong = false;
			permStoShort = false;

			int iDummy;
			int iX;

			// currentBar is where this bar number is expected in data; currentBar1, prevBar1 and
			// prevBar2 shift back one more when the bar is not new.
			int currentBar = barNum - 1;
			
			int currentBar1 = barNum - 1;
			int prevBar1 = currentBar1 - 1;
			int prevBar2 = prevBar1 - 1;

			bool bUp = false;
			bool bDown = false;
			bool bIn = false;
			
			bool moveLong = false;
			bool moveShort = false;

			bool kpiRet = false;
			bool kpiRet2 = false;
			bool kpiHPeak = false;
			bool kpiHPeak2 = false;
			bool deleteLast = false;
			bool v81Lenter = false;
			bool v81Senter = false;

			float stoTDS = 0;
			float stoTDF = 0;

			// Example: bar 20 stored at index 19 with BarNum 20 is new; if index 19 holds another
			// number, the previous-bar indexes drop by one.
			newbar = barNum == 1 || barNum == data[currentBar].BarNum;
			if (!newbar) {
				prevBar1--;
				prevBar2--;
				currentBar1--;
			}
			// For bar 1, prevBar1 is -1, so there is no previous bar to compare and nothing is
			// computed.
			if (prevBar1 == -1) return false;
			
			if (barNum > 1) {
				// Both outside kinds come from the swing engine's bar classification and are read
				// by the marker rules.
				outside_reversal = isOutsideReversal( barNum);
				outside_same = isOutsideSame( barNum);
				// Inside bar: its high is not above and its low not below the previous bar's; it
				// counts only when useInsides is on.
				if (data[currentBar].High <= data[prevBar1].High && data[currentBar].Low >= data[prevBar1].Low && useInsides) {
					bIn = true;
				}
				if (data[currentBar].Close > data[currentBar].Open) {
					bUp = true;
				}
				if (data[currentBar].Close < data[currentBar].Open) {
					bDown = true;
				}
				// A doji close takes its direction from the previous bar's close, so a run of
				// equal closes keeps the last known colour. It is read from the bars, so calls on a
				// forming bar leave it alone.
				if (data[currentBar].Close == data[currentBar].Open) {
					// Example: bars prevBar1 and prevBar1-1 are dojis and prevBar1-2 closed up, so
					// the walk stops there and this bar counts as up. The walk stops at index 0
					// even when that bar is a doji, which leaves both flags false.
					int p = prevBar1; while (p > 0 && data[p].Close == data[p].Open) p--;
					bUp = data[p].Close > data[p].Open; bDown = data[p].Close < data[p].Open;
				}

				// Up move: a higher high without a lower low; the short test mirrors it, so an
				// outside bar fails both.
				if (data[currentBar].High > data[prevBar1].High && data[currentBar].Low >= data[prevBar1].Low) {
					moveLong = true;
				}

				if (data[currentBar].Low < data[prevBar1].Low && data[currentBar].High <= data[prevBar1].High) {
					moveShort = true;
				}
				// With useInsides, a strict inside bar moves in the direction of its doji-adjusted
				// colour.
				if (data[currentBar].Low > data[prevBar1].Low && data[currentBar].High < data[prevBar1].High && useInsides) {
					if (bUp) moveLong = true;
					if (bDown) moveShort = true;
				}
			}

			// The swing engine reports pivots for this bar through the ref flags; without
			// runTextMarkers they stay false.
			if (runTextMarkers) callKswing2(ref kpiRet, ref kpiRet2, ref kpiHPeak, ref kpiHPeak2, ref deleteLast, barNum, ref mKSW);

			// A pivot on the previous bar sets that bar's lastHighPivot or lastLowPivot to its own
			// high or low.
			if (data[prevBar1].KPIret) {
				if (data[prevBar1].KPIhPeak) {
					data[prevBar1].lastHighPivot = data[prevBar1].High;
				} else {
					data[prevBar1].lastLowPivot = data[prevBar1].Low;
				}
			} else {
				data[prevBar1].lastHighPivot = data[prevBar1].lastHighPivot;
				data[prevBar1].lastLowPivot = data[prevBar1].lastLowPivot;
			}
			
			if (runTextMarkers) {
				// The engine withdrew a pivot. The walk goes back from the bar before currentBar1
				// to the newest pivot of the kind in kpiHPeak, clears it and restores its level
				// from the bar before it. It ends on the first match in either the KPIret or the
				// KPIret_out flags, or after index 0.
				if (deleteLast) {
					bool x = true;
					iDummy = currentBar1 - 1;
					while (x) {
						if (data[iDummy].KPIret && data[iDummy].KPIhPeak == kpiHPeak) {
							data[iDummy].KPIret = false;
							if (data[iDummy].KPIhPeak) {
								data[iDummy].KPIhigh = false;
								data[iDummy].lastHighPivot = data[iDummy - 1].lastHighPivot;
							} else if (!data[iDummy].KPIhPeak) {
								data[iDummy].KPIlow = false;
								data[iDummy].lastLowPivot = data[iDummy - 1].lastLowPivot;
							}
							x = false;
						}

						if (data[iDummy].KPIret_out && data[iDummy].KPIhPeak_out == kpiHPeak) {
							data[iDummy].KPIret_out = false;
							if (data[iDummy].KPIhPeak_out) {
								data[iDummy].KPIhigh = false;
								data[iDummy].lastHighPivot = data[iDummy - 1].lastHighPivot;
							} else if (!data[iDummy].KPIhPeak_out) {
								data[iDummy].KPIlow = false;
								data[iDummy].lastLowPivot = data[iDummy - 1].lastLowPivot;
							}
							x = false;
						}
						if (iDummy <= 0) x = false;
						iDummy--;
					}
				}
			}
			// =============

			bool stoLong = false;
			bool stoShort = false;
			bool permLong = false;
			bool perm1L = false;
			bool perm2L = false;
			bool perm3L = false;

			bool permShort = false;
			bool perm1S = false;
			bool perm2S = false;
			bool perm3S = false;

			// 21-bar stochastic for this bar; its out values stoTDF and stoTDS decide stoLong
			// below, and its own return value is replaced there.
			stoLong = StoPermLS(21, 1, ref stoTDS, ref stoTDF, data[currentBar].High, data[currentBar].Low, data[currentBar].Close, newbar, barNum);

			// Permission code from permls96C: 2/-2 when the fast average is above or below the
			// slow one, 1/-1 when both sit tightly above 85 or below 15, 0 when they are equal,
			// and -42 during warm-up.
			int iPermCode = permls96C(PSlength, PSMult, data[currentBar].High, data[currentBar].Low, data[currentBar].Close, newbar, barNum);
			permStoLong = false;
			permStoShort = false;

			int iHighLvl = 85;
			int iLowLvl = 15;
			int iLvlWidth = 2;

			// Codes 1..4 and -1..-4 map straight to a side; -42 leaves both flags false.
			if ( iPermCode > 0 && iPermCode < 5 ) {
				permStoLong = true;
			} else if ( iPermCode < 0 && iPermCode > -5 ) {
				permStoShort = true;
			} else if ( iPermCode == 0 ) {
				// When it gets here the code is NoTrade.
				if ( data[prevBar1].permStoAvgDF > data[prevBar1].permStoAvgDS && // If the Fast MA is higher than the Slow MA
						 data[prevBar1].permStoAvgDF <= iHighLvl ) {
					permStoLong = true;
				} else if ( data[prevBar1].permStoAvgDF > data[prevBar1].permStoAvgDS && // If the Fast MA is higher than the Slow MA
						 data[prevBar1].permStoAvgDF - data[prevBar1].permStoAvgDS >= iLvlWidth ) { // AND the gap between the MAs is bigger than the width constriant
					permStoLong = true;
				} else if ( data[prevBar1].permStoAvgDF <= data[prevBar1].permStoAvgDS && // If the Fast MA is lower than the Slow MA
						 Math.Abs(data[prevBar1].permStoAvgDF - data[prevBar1].permStoAvgDS) < iLvlWidth && // AND their gap is smaller than the constriant limit
						 data[prevBar1].permStoAvgDS < iLowLvl && data[prevBar1].permStoAvgDF < iLowLvl ) { // AND both MAs are below LowLvl
					permStoLong = true;
				} else if ( data[prevBar1].permStoAvgDF == data[prevBar1].permStoAvgDS &&
						data[prevBar2].permStoAvgDF < data[prevBar2].permStoAvgDS) { // If both MAs on the same value and the previous values had the Fast lower than the Slow. 
					permStoLong = true;
				} else if ( data[prevBar1].permStoAvgDF < data[prevBar1].permStoAvgDS && // If the Fast is lower than the Slow MA
						 data[prevBar1].permStoAvgDF >= iLowLvl ) {
					permStoShort = true;
				} else if ( data[prevBar1].permStoAvgDF < data[prevBar1].permStoAvgDS && // If the Fast is lower than the Slow MA
						 data[prevBar1].permStoAvgDS - data[prevBar1].permStoAvgDF >= iLvlWidth ) { // AND the gap between the MAs is bigger than the width constriant
					permStoShort = true;
				} else if ( data[prevBar1].permStoAvgDF >= data[prevBar1].permStoAvgDS &&
						 Math.Abs(data[prevBar1].permStoAvgDF - data[prevBar1].permStoAvgDS) < iLvlWidth &&
						 data[prevBar1].permStoAvgDS > iHighLvl && data[prevBar1].permStoAvgDF > iHighLvl ) {
					permStoShort = true;
				} else if ( data[prevBar1].permStoAvgDF == data[prevBar1].permStoAvgDS && // If both MAs on the same value and the previous values had the Fast higher than the Slow. 
						data[prevBar2].permStoAvgDF > data[prevBar2].permStoAvgDS) {
					permStoShort = true;
				}
			}
			stoLong = false;
			stoShort = false;

			// Stochastic vote: fast above slow is long, and anything else, ties included, is
			// short.
			if (stoTDF > stoTDS) {
				stoLong = true;
			} else {
				stoShort = true;
			}
			// Passes this bar's pivot flags to KEES_vFX_SET, together with the previous bar's
			// pivot levels, last FX data and long/short counts; v81Lenter and v81Senter are still
			// false at this point.
			data[currentBar].KEES_vFX_SET(kpiRet, kpiHPeak, deleteLast, kpiRet2, kpiHPeak2, data[prevBar1].lastHighPivot, data[prevBar1].lastLowPivot, v81Lenter, v81Senter, data[prevBar1].lastFX, data[prevBar1].lastLongBar, data[prevBar1].lastShortBar, data[prevBar1].longCount, data[prevBar1].shortCount);
			// RSI over 8 bars minus its 8-bar average; the carried averages only advance when
			// runTextMarkers is set.
			float RSDI = RSDIdiff(8, 8, newbar, runTextMarkers, barNum);
			// Momentum value from MomentumEngine with the listed settings; only its sign is used,
			// as one of the three votes.
			float KCD_MOM = MomentumEngine.computeKCDMomentum(barNum, barNum - 2, barNum - 3, barNum - 1, 12, 26, 50, 90, 1.75, data, mom);

			// The vote gives class 1/-1 when the permission stochastic agrees with the majority,
			// 2/-2 when it does not, and 0 otherwise.
			iX = PermissionBarV94(stoLong, stoShort, permStoLong, permStoShort, KCD_MOM, RSDI);
			switch (iX) {
				case 1: { perm1L = true; permLong = true; break; }
				case 2: { permLong = true; perm2L = true; break; }
				case -1: { perm1S = true; permShort = true; break; }
				case -2: { permShort = true; perm2S = true; break; }
			}
			
			// Entry flags start false on every call; only the marker rules can set them.
			lbuy = false;
			sbuy = false;
			LSIG_81 = false;
			SSIG_81 = false;

			upC = bUp;
			Lperm1 = perm1L;
			Lperm2 = perm2L;
			Lperm3 = perm3L;
			downC = bDown;
			Sperm1 = perm1S;
			Sperm2 = perm2S;
			Sperm3 = perm3S;

			LSIG_81 = false;
			SSIG_81 = false;
			if (runTextMarkers) {
				runLongTextMarkerRules(permLong, perm1L, perm2L, moveLong, bUp, bIn, ref v81Lenter, ref Lbuy, ref LSIG_81, barNum);
				runShortTextMarkerRules(permShort, perm1S, perm2S, moveShort, bDown, bIn, ref v81Senter, ref Sbuy, ref SSIG_81, barNum);
			}
			// Stores the final signal flags on this bar.
			data[currentBar].KEES_vFX_SET_81(LSIG_81, SSIG_81);
			
			if (permLong) {
				if (permShort) {
					lbuy = false;
					sbuy = false;
				}
			}

			// Walks back from currentBar until both a KPIhigh and a KPIlow are found, the window
			// of PSlength*PSMult+23 bars is used up (65 for 14 and 3), or index 0 is checked; -42
			// marks not found. Example: at barNum 50, a KPIhigh at index 46 gives HPeak 3.
			hPeak = -42;
			lPeak = -42;
			bool lookBack = true;
			iDummy = 0;
			iX = currentBar;
			while (lookBack) {
				if (data[iX].KPIhigh && hPeak == -42) {
					hPeak = barNum - iX - 1;
				}
				if (data[iX].KPIlow && lPeak == -42) {
					lPeak = barNum - iX - 1;
				}
				
				if (hPeak != -42 && lPeak != -42) {
					lookBack = false;
				} else if (iDummy >= PSlength * PSMult + 23 || iX <= 0) {
					lookBack = false;
				}
				iX--;
				iDummy++;
			}

			if (runTextMarkers) {
				// Remembers this call's class-1 and class-2 signals, paired with the matching bar
				// colour, for the outside-bar rules of the next call.
				prevSig1L = perm1L && lbuy ? bUp : false;
				prevSig2L = !perm1L && perm2L && lbuy ? bUp : false;
				prevSig1S = perm1S && sbuy ? bDown : false;
				prevSig2S = !perm1S && perm2S && sbuy ? bDown : false;
			}

			// True once more than 42 bars have been seen.
			return barNum > 42;
		}

		/// <summary>
		/// MACD histogram from exponential averages kept in fields: the fast EMA minus the slow
		/// EMA, minus an EMA of that difference. The first call seeds both EMAs with close and
		/// returns 0.
		/// </summary>
		private float MACDdiff(int fBars, int sBars, int barsInAvg, float close) {
			if (callNum < 1) {
				fFactor = 2/(float)(fBars+1);
				sFactor = 2/(float)(sBars+1);
				avgFactor = 2/(float)(barsInAvg+1);
				fMACD = close;
				sMACD = close;
				curMACD = 0;
				MACD = 0;
				callNum = 2;
			} else {
				fMACD = (fFactor * close + (1 - fFactor) * fMACD);
				sMACD = (sFactor * close + (1 - sFactor) * sMACD);
				curMACD = fMACD - sMACD;
				MACD = (avgFactor * curMACD + (1 - avgFactor) * MACD);
			}
			return curMACD - MACD;
		}

		/// <summary>
		/// RSI of the last barsInRSDI price changes, stored on the bar as RSIval, minus the average
		/// RSIval of the last barsInAvg bars with this one included.
		/// </summary>
		private float RSDIdiff(int barsInRSDI, int barsInAvg, bool newbar, bool onClose, int barNum) {
			int i;
			int c = barNum;
			float upsum = 0;
			float downsum = 0;
			float upavg = 0;
			float downavg = 0;
			float rsi = 0;
			float rsiSum = 0;
			float last_RSIavg = 0;
			float close1 = 0;

			if (barNum > lastRSIbar) {
				lastRSIbar = barNum;
				prevUpAvg = upAvg;
				prevDownAvg = downAvg;
			}
			upAvg = prevUpAvg;
			downAvg = prevDownAvg;
			
			// Example: barsInRSDI 8 at bar 20 gives liTick 9, so the loop sums the 8 changes
			// between the closes at indexes 11..19 and divides each sum by 8. At bar 4 it uses the
			// 3 changes available and divides by 3.
			int liTick = Math.Min(barNum, barsInRSDI + 1);
			if (liTick > 1) {
				if (liTick <= barsInRSDI+1) {
					for (i = c - liTick; i != c-1; i++) {
						close1 = data[i + 1].Close - data[i].Close;
						if (close1 > 0) upsum += close1; else downsum += -close1;
					}
					upavg = upsum/(liTick - 1);
					downavg = downsum/(liTick - 1);
				} else {
					close1 = data[c - 1].Close - data[c - 2].Close;
					if (close1 > 0) {
						upavg = (upAvg * (barsInRSDI - 1) + close1)/barsInRSDI;
						downavg = downAvg * (barsInRSDI - 1)/barsInRSDI;
					} else {
						upavg = upAvg * (barsInRSDI - 1)/barsInRSDI;
						downavg = (downAvg * (barsInRSDI - 1) - close1)/barsInRSDI;
					}
				}
			}
			// A window with no movement at all gives RSI 0 rather than a division by zero.
			if (upavg + downavg == 0) rsi = 0; else rsi = 100*upavg/(upavg+downavg);
			
			data[barNum - 1].RSIval = rsi;
			// Example: at bar 20 with barsInAvg 8, the average covers RSIval at indexes 12..19,
			// this bar's included.
			liTick = Math.Min(barNum - 1, barsInAvg);
			for (i = c - liTick; i != c; i++) {
				rsiSum = rsiSum + data[i].RSIval;
			}
			last_RSIavg = rsiSum/liTick;
			// Only calls with onClose update the carried averages, so a forming bar does not shift
			// them.
			if (onClose) {
				upAvg = upavg;
				downAvg = downavg;
			}
			return rsi - last_RSIavg;
		}

		//---------------------------

		private bool StoPermLS(int length, int x, ref float rTDS, ref float rTDF, float high, float low, float close, bool newbar, int barNum) {
			int i;
			int c = barNum - 1;
			if (!newbar) {
				c--;
			}
			int lookBack;
			// Example: length 21 and x 1 at bar 50 give lookBack 20, so the scan covers indexes
			// 29..48 plus this bar's own high and low.
			lookBack = Math.Min(length * x - 1, barNum - 1 - 1);
			float val;
			float ret1;
			float ret2;
			
			float min = low;
			float max = high;
			for (i = c - lookBack; i != c; i++) {
				if (data[i].Low < min) min = data[i].Low;
				if (data[i].High > max) max =  data[i].High;
			}

			float range = max - min;
			// A flat window gives 0 instead of dividing by zero.
			if (range == 0) {
				val = 0;
			} else {
				val = 100*(close - min)/range;
			}
			ret2 = val;
			ret1 = val;
			data[barNum - 1].stoKTM = val;

			// From bar 6 on with x 1, the fast value averages the raw %K at this bar and at x and
			// 2x bars back, and the slow value averages the fast value with the TDF stored on
			// those bars.
			if (barNum - 1 >= x && barNum - 1 > 4) {
				i = (barNum - 1 - x);
				int j = barNum - 1 - x*2;
				ret2 = (val + data[i].stoKTM + data[j].stoKTM)/3;
				ret1 = (ret2 + data[i].TDF + data[j].TDF)/3;
			}
			rTDS = ret1;
			rTDF = ret2;
			
			data[barNum - 1].KEES_vFX_SET_TD(ret2, ret1);
			
			// True for a tight pair above 85, for a slow value under 15 with the fast value more
			// than 2 above it, or for a fast value of at least 15 that is not below the slow one.
			if (ret2 > 85 && ret1 > 85 && Math.Abs(ret2 - ret1) < 2) return true;
			if (ret1 < 15 && ret2 - ret1 > 2) return true;
			if (ret2 >= 15 && ret2 >= ret1) return true;
			return false;
		}
		
		/// <summary>
		/// Permission stochastic variant. ret2 averages raw %K with the fast value x bars back,
		/// ret1 is (4 * old slow + raw + old fast) / 6, and both are then smoothed with weights
		/// 1-2-2-1 over this bar and the three before it.
		/// </summary>
		private bool KPermLS(int length, int x, ref float ravgDS, ref float ravgDF, float high, float low, float close, bool newbar, int barNum) {
			int i;
			int c = barNum - 1;
			if (!newbar) {
				c--;
			}
			int lookBack;
			lookBack = Math.Min(length * x - 1, barNum - 1 - 1);

			float val;
			float ret2;
			float ret1;
			
			float min = low;
			float max = high;
			for (i = c - lookBack; i != c; i++) {
				if (data[i].Low < min) min = data[i].Low;
				if (data[i].High > max) max =  data[i].High;
			}

			float range = max - min;
			if (range == 0) {
				val = 0;
			} else {
				val = 100*(close - min)/range;
			}
			
			ret2 = val;
			ret1 = val;
			float slowAvg = 0;
			float fastAvg = 0;
			
			if (barNum - 1 > 3) {
				if (barNum - 1 > x) {
					i = barNum - 1 - x;
					ret2 = (val + data[i].permStoTDF)/2;
					ret1 = (data[i].permStoTDS * 4 + val + data[i].permStoTDF)/6;
				}
				int j = barNum - 1 - 1;
				// Example: ret1 70 and stored slow values 40, 50 and 60 at j, j-1 and j-2 give (70
				// + 2*(40+50) + 60)/6 = 310/6, about 51.7.
				slowAvg = (ret1 + 2 * (data[j].permStoTDS + data[j - 1].permStoTDS) + data[j - 2].permStoTDS)/6;
				fastAvg = (ret2 + 2 * (data[j].permStoTDF + data[j - 1].permStoTDF) + data[j - 2].permStoTDF)/6;
			}
			ravgDS = slowAvg;
			ravgDF = fastAvg;
			data[barNum - 1].KEES_vFX_SET_permStoTD(ret2, ret1);
			
			if (fastAvg > 85 && slowAvg > 85 && Math.Abs(fastAvg - slowAvg) < 2) return true;
			if (slowAvg < 15 && fastAvg - slowAvg > 2) return true;
			if (fastAvg >= 15 && fastAvg >= slowAvg) return true;
			return false;
		}

		/// <summary>
		/// Sorts permission into class 1 (with the permitted side), class 2 (no side permitted,
		/// decided by the MACD and RSI signs) or class 3 (against the permitted side). Modes 0 and
		/// 2 grant class 1 on any one agreeing input, while mode 1 needs MACD and RSI to agree or
		/// the stochastic to break their tie.
		/// </summary>
		private void FindPermissionClass(ref bool perm1L, ref bool perm2L, ref bool perm3L, ref bool perm1S, ref bool perm2S, ref bool perm3S,
									bool StoLong, bool StoShort, bool permStoLong, bool permStoShort, float rMACD, float rRSI, int a13Solution) {
			if (a13Solution == 0 || a13Solution == 2) {
				if (permStoLong && !permStoShort) {
					if (rMACD > 0 || rRSI > 0 || StoLong) perm1L = true;
					if (StoShort) perm3S = true;
				} else if (permStoShort && !permStoLong) {
					if (rMACD < 0 || rRSI < 0 || StoShort) perm1S = true;
					if (StoLong) perm3L = true;
				} else if (!permStoShort && !permStoLong) {
					// With no side permitted, MACD and RSI of the same sign pick class 2 on that
					// side, the stochastic decides when their signs differ, and a zero value sets
					// nothing.
					if (rMACD > 0) {
						if (rRSI > 0) perm2L = true;
						else if (rRSI < 0) {
							if (StoLong) perm2L = true;
							else if (StoShort) perm2S = true;
						}
					} else if (rMACD < 0) {
						if (rRSI < 0) perm2S = true;
						else if (rRSI > 0) {
							if (StoShort) perm2S = true;
							else if (StoLong) perm2L = true;
						}
					}
				}

			} else if (a13Solution == 1) {
				if (permStoLong && !permStoShort) {
					if (rMACD > 0) {
						if (rRSI > 0) perm1L = true;
						else if (rRSI < 0) {
							if (StoLong) perm1L = true;
							else if (StoShort) perm3S = true;
						}
					} else if (rMACD < 0) {
						if (rRSI < 0) perm3S = true;
						else if (rRSI > 0) {
							if (StoShort) perm3S = true;
							else if (StoLong) perm1L = true;
						}
					}
				} else if (permStoShort && !permStoLong) {
					if (rMACD > 0) {
						if (rRSI > 0) perm3L = true;
						else if (rRSI < 0) {
							if (StoLong) perm3L = true;
							else if (StoShort) perm1S = true;
						}
					} else if (rMACD < 0) {
						if (rRSI < 0) perm1S = true;
						else if (rRSI > 0) {
							if (StoShort) perm1S = true;
							else if (StoLong) perm3L = true;
						}
					}
				} else if (!permStoShort && !permStoLong) {
					if (rMACD > 0) {
						if (rRSI > 0) perm2L = true;
						else if (rRSI < 0) {
							if (StoLong) perm2L = true;
							else if (StoShort) perm2S = true;
						}
					} else if (rMACD < 0) {
						if (rRSI < 0) perm2S = true;
						else if (rRSI > 0) {
							if (StoShort) perm2S = true;
							else if (StoLong) perm2L = true;
						}
					}
				}
			}
		}

		//---------------------------

		private int PermissionBarV94(bool StoLong, bool StoShort, bool permStoLong, bool permStoShort, float KCD_MOM, float RSI)
		{
			// Three votes: the stochastic side, the momentum sign (0 counts as long) and the RSI
			// sign (0 counts for neither). Example: StoLong, momentum 0.3 and RSI -1 give gc 2, so
			// the result is 1 with permStoLong and 2 without it.
			int gc = 0;
			int sc = 0;
			
			if (StoLong) gc++;
			if (StoShort) sc++;
			if (KCD_MOM >= 0) gc++;
			if (KCD_MOM < 0) sc++;
			if (RSI > 0) gc++;
			if (RSI < 0) sc++;

			if (gc >= 2) {
				if (permStoLong) return 1;
				return 2;
			} else if (sc >= 2) {
				if (permStoShort) return -1;
				else return -2;
			}
			return 0;
		}

		/// <summary>
		/// Counts true entries among the newest moves, newest first, and succeeds when the count
		/// reaches t3rdMoves at a position i no further back than last6bar. Example: with t3rdMoves
		/// 2, moves true, false, true and last6bar 3, the second hit comes at i 3, and 3 &gt;= 3
		/// gives true.
		/// </summary>
		private bool thirdClassStructure(bool move, bool move1prev, bool move2prev, bool move3prev, bool move4prev, int last6bar) {
			bool[] movesArray = {move, move1prev, move2prev, move3prev, move4prev};
			
			int found3rds = 0;
			for (int i = 1; i < t3rdType; i++)
			{
				if (movesArray[i-1]) {
					found3rds++;
					if (found3rds >= t3rdMoves && last6bar >= i) {
						return true;
					}
				} 
			}

			return false;
		}

		//---------------------------

		private void callKswing2(ref bool KPIret, ref bool KPIret_2, ref bool KPIhPeak, ref bool KPIhPeak_2, ref bool DeleteLast, int barNum, ref FennoVik.KSW mKSW) {
			if (mKSW.runBrivovikSwing(barNum - 1))
			{
				switch (mKSW.peakCode) {
					case  1: {
						KPIret = true;
						KPIhPeak = true;
						KPIret_2 = false;
						KPIhPeak_2 = false;
						break; }
					case -1: {
						KPIret = true;
						KPIhPeak = false;
						KPIret_2 = false;
						KPIhPeak_2 = false;
						break; }
					case  2: {
						// Both swing positions fall on this bar, so the low counts as the first
						// pivot and the high as the second; case -2 mirrors this.
						if (mKSW.NewSwingHighPos == barNum - 1 && mKSW.NewSwingLowPos == barNum - 1) {
							KPIret = true;
							KPIhPeak = false;
							KPIret_2 = true;
							KPIhPeak_2 = true;
						} else {
							KPIret = true;
							KPIhPeak = true;
							data[mKSW.NewSwingLowPos].KPIlow = true;
						}
						break; }
					case -2: {
						if (mKSW.NewSwingHighPos == barNum - 1 && mKSW.NewSwingLowPos == barNum - 1) {
							KPIret = true;
							KPIhPeak = true;
							KPIret_2 = true;
							KPIhPeak_2 = false;
						} else {
							KPIret = true;
							KPIhPeak = false;
							data[mKSW.NewSwingHighPos].KPIhigh = true;
						}
						break; }
					case  3: {
						KPIret = true;
						KPIhPeak = true;
						KPIret_2 = true;
						KPIhPeak_2 = false;
						// barNum - 2 is the previous bar's index.
						data[barNum - 2].KPIlow = true; break; }
					case -3: {
						KPIret = true;
						KPIhPeak = false;
						KPIret_2 = true;
						KPIhPeak_2 = true;
						data[barNum - 2].KPIhigh = true;
					break; }
				}
				// Copied only when the engine reports a change; otherwise the caller's false
				// stays.
				DeleteLast = mKSW.DeleteLast;
			}
		}

		/// <summary>
		/// True from bar 4 on when the previous bar is a HighPeak and the engine classes this bar
		/// -3, or the previous bar is a LowPeak and this bar is classed 3. A previous bar that is
		/// both peaks and is itself classed -3/-4 (or 3/4) gives false.
		/// </summary>
		private bool isOutsideReversal(int barNum) {
			if (barNum > 3) {
				if (data[barNum-2].HighPeak && mKSW.classifyBar(barNum - 1) == -3) {
		
					if (data[barNum - 2].LowPeak) {
						if (mKSW.classifyBar(barNum - 2) == -3)
							return false;
						else if (mKSW.classifyBar(barNum - 2) == -4)
							return false;
					}
					return true;
				} else if (data[barNum - 2].LowPeak && mKSW.classifyBar(barNum - 1) == 3) {
					if (data[barNum-2].HighPeak) {
						if (mKSW.classifyBar(barNum - 2) == 3)
							return false;
						else if (mKSW.classifyBar(barNum-2) == 4)
							return false;
						
					}
					return true;
				} else {
					return false;
				}
			} else { 
				return false;
			}
		}

		/// <summary>
		/// Same shape as isOutsideReversal, except the current-bar class matches the peak side: 3
		/// after a HighPeak and -3 after a LowPeak.
		/// </summary>
		private bool isOutsideSame(int barNum) {
			if (barNum > 3) {
				if (data[barNum-2].HighPeak && mKSW.classifyBar(barNum - 1) == 3) {
		
					if (data[barNum - 2].LowPeak) {
						if (mKSW.classifyBar(barNum - 2) == -3)
							return false;
						else if (mKSW.classifyBar(barNum - 2) == -4)
							return false;
					}
					return true;
				} else if (data[barNum - 2].LowPeak && mKSW.classifyBar(barNum - 1) == -3) {
					if (data[barNum-2].HighPeak) {
						if (mKSW.classifyBar(barNum - 2) == 3)
							return false;
						else if (mKSW.classifyBar(barNum-2) == 4)
							return false;
						
					}
					return true;
				} else {
					return false;
				}
			} else { 
				return false;
			}
		}

		/// <summary>
		/// Permission stochastic that returns codes 1..4 and -1..-4 from ordered tests on the
		/// smoothed fast and slow averages, and -42 before multiplier*length bars. Unlike
		/// permls96C, it replaces the bar's stored Close with float.MinValue when that Close is not
		/// positive.
		/// </summary>
		int permls96A(int length, int multiplier, float high, float low, float close, bool newbar, int barNum) {
			int barIndex = barNum-1;
			int index1 = barIndex-1;

			int iHighLvl = 85;
			int iLowLvl = 15;
			int iLvlWidth = 2;

			int LOOKBACK;
			// Example: length 14 and multiplier 3 at bar 100 give 41, so the scan covers indexes
			// 58..99.
			LOOKBACK = Math.Min(multiplier*length, barNum)-1;

			float min = data[barIndex].Low;
			float max = data[barIndex].High;
			if (min <= 0) min = float.MinValue;
			if (max <= 0) max = float.MinValue;
			if (data[barIndex].Close <= 0) data[barIndex].Close = float.MinValue;

			int i = barIndex - LOOKBACK;
			for(; i <= barIndex; i++) {
				if (data[i].Low < min) min = data[i].Low;
				if (data[i].High > max) max = data[i].High;
			}
			float range = max - min;
			float value = range == 0 ? 0 : 100*(close - min)/range;
			float ret2 = value;
			float ret1 = value;
			float slowAvg;
			float fastAvg;

			// Past multiplier bars, the fast value is the mean of raw %K and the fast value
			// multiplier bars back, and the slow value is (4 * old slow + raw + old fast) / 6.
			if (barNum > multiplier) {
				i = barIndex-multiplier;
				ret2 = (value+data[i].permStoTDF)/2; 
				ret1 = (data[i].permStoTDS*4 + value+data[i].permStoTDF)/6;
			}

			slowAvg = ret1;
			fastAvg = ret2;
			if (barIndex > 3) {
				int j = barIndex - 1;
				slowAvg = (ret1 + 2*(data[j].permStoTDS + data[j -1].permStoTDS) + data[j -2].permStoTDS)/6;
				fastAvg = (ret2 + 2*(data[j].permStoTDF + data[j -1].permStoTDF) + data[j -2].permStoTDF)/6;
			}
			data[barNum-1].permStoTDF = ret2;
			data[barNum-1].permStoTDS = ret1;
			data[barNum-1].permStoAvgDS = slowAvg;
			data[barNum-1].permStoAvgDF = fastAvg;

			if (barNum < multiplier*length) return -42;

			// Tests run in order and the first match wins. Example: fast 90 and slow 80 skip code
			// 1 because fast is above 85, then return 2 because the gap is 10.
			if (fastAvg > slowAvg && fastAvg <= iHighLvl) return 1; 						 // If the Fast MA is higher than the Slow MA
																							 // AND the Fast MA isn't higher than the HignLvl
			if (fastAvg > slowAvg && fastAvg - slowAvg >= iLvlWidth) return 2; 		 // If the Fast MA is higher than the Slow MA
		 																					// AND the gap between the MAs is bigger than the width constriant
			if (fastAvg <= slowAvg && Math.Abs(fastAvg - slowAvg) < iLvlWidth && 	// If the Fast MA is lower than the Slow MA AND their gap
					slowAvg < iLowLvl && fastAvg < iLowLvl) return 3; 				// is smaller than the width constriant and both are under
																							// the LowLvl
			if (fastAvg == slowAvg && data[index1].permStoAvgDF < 
					data[index1].permStoAvgDS) return 4;						// If both MAs have the same value AND the previous data 
																							// had the slow MA higher than the fast MA
			if (fastAvg < slowAvg && fastAvg >= iLowLvl) return -1;	 			 // If the Fast MA is lower than the Slow MA
																							 // AND the Fast MA isn't lower than the LowLvl
			if (fastAvg < slowAvg && slowAvg - fastAvg >= iLvlWidth) return -2;	// If the Fast MA is lower than the Slow MA
																							// AND the gap between the MAs is bigger than the width constriant
			if (fastAvg >=  slowAvg && Math.Abs(fastAvg - slowAvg) < iLvlWidth && 	//If the Fast MA is higher than the Slos MA AND their gap
					slowAvg > iHighLvl && fastAvg > iHighLvl) return -3; 		// is smaller than the width constriant and both are over
																							// the HighLvl
			if (fastAvg == slowAvg && data[index1].permStoAvgDF > 
					data[index1].permStoAvgDS) return -4;						// If both MAs have the same value AND the previous data 
																							// had the fast MA higher than the slow MA
			return 0;
		}

		/// <summary>
		/// Raw %K over up to multiplier*length bars, smoothed over bars multiplier apart, averaged
		/// over min(length, 2*multiplier) bars and turned into a code. Each stage is stored on the
		/// bar, where later calls and kees' code-0 fallback read it.
		/// </summary>
		int permls96C(int length, int multiplier, float high, float low, float close, bool newBar, int barNum) {
			int i;
			int barIndex = barNum - 1;
			int LOOKBACK;

			int iHighLvl = 85;
			int iLowLvl = 15;
			int iLvlWidth = 2;

			// Example: length 14 and multiplier 3 give 41 at bar 100, so indexes 58..99 are
			// scanned; at bar 10 the value is 9 and the scan starts at index 0.
			LOOKBACK = Math.Min(multiplier*length, barNum) - 1;

			double min = data[barIndex].Low;
			double max = data[barIndex].High;
			// Non-positive prices are forced to float.MinValue here; the stored bar keeps its close.
			if (min <= 0) min = float.MinValue;
			if (max <= 0) max = float.MinValue;
			if (close <= 0) close = float.MinValue;
			if((barIndex - LOOKBACK) >= 0) {
				for(i = barIndex - LOOKBACK; i <= barIndex; i++) {
					if(data[i].Low < min) {
						min = data[i].Low;
					}
					if(data[i].High > max) {
						max = data[i].High;
					}
				}
			}

			double range = max - min;
			// A close at the window low gives 0 and a close at the high gives 100.
			double value = range == 0 ? 0 : ForceFloatRange(100 * (close - min) / range);
			double avgFast = value;
			double avgSlow = value;
			data[barIndex].permKTM = (float)value;
			int xJ, xK;
			// Example: with multiplier 3 at bar 20, the fast value averages raw %K at indexes 19,
			// 16 and 13, and the slow value averages that with the fast values stored at 16 and
			// 13.
			if (barNum > multiplier * 2) {
				xJ = barIndex - multiplier;
				xK = barIndex - multiplier * 2;
				avgFast = ForceFloatRange((value + data[xJ].permKTM + data[xK].permKTM) / 3);
				avgSlow = ForceFloatRange((avgFast + data[xJ].permStoTDF + data[xK].permStoTDF) / 3);
			}

			data[barIndex].permStoTDF = (float)avgFast;
			data[barIndex].permStoTDS = (float)avgSlow;
			double avgDF = 0;
			double avgDS = 0;

			// Example: length 14 and multiplier 3 average the last 6 bars; until barNum reaches
			// that count, both averages stay 0.
			int bar4 = Math.Min(length, 2 * multiplier);
			if (barNum >= bar4) {
				for (i = barNum - 1; i > barNum - 1 - bar4; i--) {
					avgDS += ForceFloatRange(data[i].permStoTDS);
					avgDF += ForceFloatRange(data[i].permStoTDF);
				}
				avgDS /= bar4;
				avgDF /= bar4;
			}
			data[barIndex].permStoAvgDF = (float)avgDF;
			data[barIndex].permStoAvgDS = (float)avgDS;

			// Warm-up: before multiplier*length bars the code is -42, though the averages above
			// are already stored.
			if(barNum < multiplier*length) {
				return -42;
			}

			// Ordered tests, first match wins. Example: 90/89 returns 1, 10/12 returns -1, 60/50
			// returns 2, 40/50 returns -2, and equal values outside the bands return 0.
			if (avgDF > iHighLvl && avgDS > iHighLvl && Math.Abs(avgDF - avgDS) <= iLvlWidth) return 1; // If both types of MAs are higher than the HighLvl AND
																																						// their gap isn't bigger than the width constriant
			if (avgDF < iLowLvl && avgDS < iLowLvl && Math.Abs(avgDF - avgDS) <= iLvlWidth) return -1; // If both types of MAs are lower than the LowLvl AND
																																						// their gap isn't bigger than the width constriant
			if (avgDF > avgDS) return 2; // If the Fast MA is higher than the Slow MA
			if (avgDF < avgDS) return -2; // If the Fast MA is lower than the Slow MA
			return 0;
		}

		/// <summary>
		/// Clamps to ±float.MaxValue so a later cast to float cannot overflow to infinity; zero and
		/// NaN pass through unchanged.
		/// </summary>
		double ForceFloatRange(double val) {
			if (val > 0) {
				val = Math.Min(val, float.MaxValue);
				val = Math.Max(val, -float.MaxValue);
			} else if (val < 0) {
				val = Math.Max(val, -float.MaxValue);
				val = Math.Min(val, float.MaxValue);
			}
			return val;
		}

		/// <summary>
		/// Decides a long entry (Lbuy) and whether it is a confirmed signal (LSIG_81, which also
		/// marks v81_Lenter). It uses the permission class, this bar's move and colour, and the
		/// pivot marks on earlier bars, then may add an outside-bar signal and walks back to
		/// confirm plain entries. prevBar is the previous bar's index.
		/// </summary>
		void runLongTextMarkerRules(bool permLong, bool perm1L, bool perm2L, bool upMove, bool upClose, bool inside, ref bool v81_Lenter, ref bool Lbuy, ref bool LSIG_81, int barNum) {
			int prevBar = barNum - 2;
			int loopCounter = 0;
			bool loop = false;
			if (permLong) {
				// Class 1: an up move, or an up-closing inside bar, is enough for an entry.
				if (perm1L && upMove != false) {
					Lbuy = upMove;
				} else if (perm1L && inside != false && upClose != false) {
					Lbuy = true;
				} else if (perm2L) {
					// Class 2 patterns, first match wins: an up move with an up close right after
					// an up-closing pivot-low bar is confirmed at once.
					if (upMove && upClose != false && data[prevBar].KPIlow && data[prevBar].Close > data[prevBar].Open) {
						Lbuy = true;
						v81_Lenter = true;
						LSIG_81 = true;
						loop = false;
					} else if (upMove && data[prevBar].High >= data[prevBar - 1].High && data[prevBar].Low > data[prevBar - 1].Low) {
						Lbuy = true;
					} else if (upMove && data[prevBar].High < data[prevBar - 1].High && data[prevBar].Low > data[prevBar - 1].Low && 
						data[prevBar - 1].KPIlow && data[barNum - 1].Open < data[barNum - 1].Close) {
						// Reached when the previous bar sat inside the one before it, that bar was
						// a pivot low, and this bar closed up.
						Lbuy = true;
						v81_Lenter = true;
						LSIG_81 = true;
						loop = false;
					} else if (inside != false && upClose != false && data[prevBar].KPIlow && 
						data[prevBar].Open == data[prevBar].Close && data[prevBar].High < data[prevBar - 1].High && 
						data[prevBar].Low > data[prevBar - 1].Low && data[prevBar - 1].Open < data[prevBar - 1].Close) {
						// Inside up bar after a doji pivot-low bar that sat inside an up-closing
						// bar.
						Lbuy = true;
						v81_Lenter = true;
						LSIG_81 = true;
						loop = false;
					} else if (inside != false && upClose != false && data[prevBar].KPIlow && data[prevBar].Open < data[prevBar].Close) {
						// Inside up bar after an up-closing pivot-low bar.
						Lbuy = true;
						v81_Lenter = true;
						LSIG_81 = true;
						loop = false;
					} else if (upMove) {
						// Up move and up close after a down-closing pivot-low bar. The search
						// finds the earlier pivot low, skipping one further back when that bar was
						// an inside bar, and signals when that low is at or below the previous
						// bar's low.
						if (upClose != false && data[prevBar].KPIlow &&
							data[prevBar].Close < data[prevBar].Open) {
							if (prevBar - 1 > -1) {
								int i = prevBar - 1;
								while (i > 0 && !data[i].KPIlow) i--;
								if (i-1 > -1 && data[i].High < data[i - 1].High && 
									data[i].Low > data[i - 1].Low) {
									i--;
									while (i > 0 && !data[i].KPIlow) i--;
								}
								if (data[i].KPIlow && data[i].Low <= data[prevBar].Low) {
									Lbuy = true;
									v81_Lenter = true;
									LSIG_81 = true;
									loop = false;
								}
							}
						}
					}
				}
			}

			// Outside-bar signal: class 1, an up close, an enabled outside kind present, and no
			// long signal remembered from the previous call.
			if (OutsideReversalOn || OutsideSameOn) {
				if (perm1L) {
					if (upClose) {
						if ((OutsideReversalOn && outside_reversal) || (OutsideSameOn && outside_same)) {
							if (!prevSig1L && !prevSig2L && !prevSig3L) {
								LSIG_81 = true;
								Lbuy = true;
							}
						}
					}
				}
			}
			
			// Confirmation of an up-closing entry that is not an outside kind: it signals at once
			// when the last stored bar is Outside, and otherwise walks back bar by bar.
			if (permLong) {
				if (upClose != false) {
					if (Lbuy && !outside_reversal && !outside_same) {
						v81_Lenter = true;
						if (data[data.Count - 1].Outside) {
							LSIG_81 = true;
							loop = false;
						} else {
							loop = true;
							loopCounter = 1;
						}
						//shared
						while (loop && loopCounter < barNum - 1) {
							// Signal when the walk reaches a pivot low, or when the bar after the
							// one checked is an up-closing inside bar marked as a pivot low.
							if (data[barNum - 1 - loopCounter].KPIlow ||
								(data[barNum - 1 - loopCounter + 1].Inside && 
								data[barNum - 1 - loopCounter + 1].KPIlow && 
								data[barNum - 1 - loopCounter + 1].Open < 
								data[barNum - 1 - loopCounter + 1].Close)) {
								LSIG_81 = true;
								loop = false;
							} else if (data[barNum - 1 - loopCounter].KPIhigh) {
								if (!(data[barNum - 1 - loopCounter + 1].Inside &&
									data[barNum - 1 - loopCounter + 1].Open < 
									data[barNum - 1 - loopCounter + 1].Close) && 
									!data[barNum - 1 - loopCounter].KPIlow) {
									loop = false;
									LSIG_81 = false;
								}
							} else if (data[barNum - 1 - loopCounter].v81_Lenter) {
								loop = false;
								LSIG_81 = false;
							}
							loopCounter++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirror of the long rules with highs and lows and up and down swapped; in class 1, Sbuy
		/// is taken straight from downMove, with no inside-bar branch.
		/// </summary>
		void runShortTextMarkerRules(bool permShort, bool perm1S, bool perm2S, bool downMove, bool downClose, bool inside, ref bool v81_Senter, ref bool Sbuy, ref bool SSIG_81, int barNum) {
			int prevBar = barNum - 2;
			int loopCounter = 0;
			bool loop = false;
			if (permShort) {
				if (perm1S) {
					Sbuy = downMove;
				} else if (perm2S) {
					// Class 2 patterns mirror the long side, first match wins: a down move with a
					// down close after a down-closing pivot-high bar is confirmed at once.
					if (downMove && downClose != false && data[prevBar].KPIhigh && data[prevBar].Close < data[prevBar].Open) {
						Sbuy = true;
						v81_Senter = true;
						SSIG_81 = true;
						loop = false;
					} else if (downMove && data[prevBar].High < data[prevBar - 1].High && data[prevBar].Low <= data[prevBar - 1].Low) {
						Sbuy = true;
					} else if (downMove && data[prevBar].High < data[prevBar - 1].High && 
							  data[prevBar].Low > data[prevBar - 1].Low && 
							  data[prevBar - 1].KPIhigh && data[barNum - 1].Open > data[barNum - 1].Close) {
						Sbuy = true;
						v81_Senter = true;
						SSIG_81 = true;
						loop = false;
					} else if (inside != false && downClose != false && data[prevBar].KPIhigh && 
							  data[prevBar].Open == data[prevBar].Close && data[prevBar].High < data[prevBar - 1].High && 
							  data[prevBar].Low > data[prevBar - 1].Low && 
							  data[prevBar - 1].Open > data[prevBar - 1].Close) {
						Sbuy = true;
						v81_Senter = true;
						SSIG_81 = true;
						loop = false;
					} else if (inside != false && downClose != false && data[prevBar].KPIhigh && data[prevBar].Open > data[prevBar].Close) {
						Sbuy = true;
						v81_Senter = true;
						SSIG_81 = true;
						loop = false;
					} else if (downMove) {
						// Down move after an up-closing pivot-high bar: signal when the earlier
						// pivot high, skipping one inside bar, is at or above the previous bar's
						// high.
						if (downClose != false && data[prevBar].KPIhigh &&
							data[prevBar].Close > data[prevBar].Open) {
							if (prevBar - 1 > -1) {
								int i = prevBar - 1;
								while (i > 0 && !data[i].KPIhigh) i--;
								if (i-1 > -1 && data[i].High < data[i - 1].High && 
									data[i].Low > data[i - 1].Low) {
									i--;
									while (i > 0 && !data[i].KPIhigh) i--;
								}
								if (data[i].KPIhigh && data[i].High >= data[prevBar].High) {
									Sbuy = true;
									v81_Senter = true;
									SSIG_81 = true;
									loop = false;
								}
							}
						}
					}
				}
			}
			
			// Each side takes an outside bar of a kind whose switch is on: OutsideReversalOn for
			// reversals, OutsideSameOn for outside bars in the same direction.
			if (OutsideReversalOn || OutsideSameOn) {
				if (perm1S) {
					if (downClose) {
					if ((OutsideReversalOn && outside_reversal) || (OutsideSameOn && outside_same)) {
						if (!prevSig1S && !prevSig2S && !prevSig3S) {
							SSIG_81 = true;
							Sbuy = true;
						}
					}
					}
				}
			}
			
			if (permShort) {
				if (downClose != false) {
					// Confirmation walk as on the long side, looking for a pivot high before a
					// pivot low or an earlier short entry mark.
					if (Sbuy && !outside_reversal && !outside_same) {
						v81_Senter = true;
						if (data[data.Count - 1].Outside) {
							SSIG_81 = true;
							loop = false;
						} else {
							loop = true;
							loopCounter = 1;
						}
						//shared
						while (loop && loopCounter < barNum - 1) {
							if (data[barNum - 1 - loopCounter].KPIhigh ||
								(data[barNum - 1 - loopCounter + 1].Inside && 
								data[barNum - 1 - loopCounter + 1].KPIhigh && 
								data[barNum - 1 - loopCounter + 1].Open > 
								data[barNum - 1 - loopCounter + 1].Close)) {
								SSIG_81 = true;
								loop = false;
							} else if (data[barNum - 1 - loopCounter].KPIlow) {
								if (!(data[barNum - 1 - loopCounter + 1].Inside &&
									data[barNum - 1 - loopCounter + 1].Open > 
									data[barNum - 1 - loopCounter + 1].Close) && 
									!data[barNum - 1 - loopCounter].KPIhigh) {
									loop = false;
									SSIG_81 = false;
								}
							} else if (data[barNum - 1 - loopCounter].v81_Senter) {
								loop = false;
								SSIG_81 = false;
							}
							loopCounter++;
						}
					}
				}
			}
		}
	}
}

/*
 * Keeps a lock-guarded list of UnitState readings in the order added and derives values from it:
 * recent water use, temperature rise over a period, and a disinfection score built from time spent
 * in temperature bands. The same lock guards adding, querying and trimming. The queries scan from
 * the newest entry back and stop at the first one older than their cutoff, so they assume readings
 * arrive in StartTime order.
 */
namespace Ixmelor.DoucheSysteem.Domain.Units
{
	using System;
	using System.Collections.Generic;
	using Ixmelor.DoucheSysteem.Common;

	public class StateHistory
	{
		List<UnitState> lsHistory = new List<UnitState>();
		private object objLockStateHistory = "lockStateHistory";

		internal decimal GetWaterConsumptionOfLast5MinAndReset()
		{
			decimal fResult = 0;

			lock (objLockStateHistory)
			{
				for (int i = lsHistory.Count - 1; i >= 0; i--)
				{
					if (lsHistory[i].StartTime < DateTime.Now.AddMinutes(-5))
					{
						return fResult;
					}
					else
					{
						// A null consumption counts as zero; each counted reading is then reset.
						fResult += lsHistory[i].ConsumptionInLitres ?? 0;
						lsHistory[i].ResetConsumption();
					}
				}
			}
			return fResult;
		}

		internal decimal GetLastTemperatureIncrease(int periodInSeconds)
		{
			DateTime dtmStart = DateTime.Now.AddSeconds( - periodInSeconds);

			lock (objLockStateHistory)
			{
				// Starts at the second-newest entry and returns the newest temperature minus that
				// of the first entry older than the period, e.g. 45 − 40 = 5. With fewer than two
				// entries, or none old enough, the result is 0.
				for (int i = lsHistory.Count - 2; i >= 0; i--)
				{
					if (lsHistory[i].StartTime < dtmStart)
					{
						decimal dblResult = lsHistory[lsHistory.Count - 1].Temperature - lsHistory[i].Temperature;
						return dblResult;
					}
				}
			}
			return 0;
		}

		internal decimal GetDisinfectionProgress(DateTime startTime, DateTime endTime)
		{
			lock (objLockStateHistory)
			{
				decimal t06000 = 0;
				decimal t06100 = 0;
				decimal t06200 = 0;
				decimal t06300 = 0;
				decimal t06400 = 0;
				decimal t06500 = 0;
				decimal t06600 = 0;
				decimal t06700 = 0;
				decimal t06800 = 0;
				decimal t06900 = 0;
				decimal t07000 = 0;

				// idx stops at 1, because each step also reads the reading before it (idx - 1).
				for (int idx = lsHistory.Count - 1; idx > 0 ; idx--)
				{
					if (lsHistory[idx - 1].StartTime < startTime)
					{
						break;
					}

					// The lower of the two neighbouring temperatures decides the band, so a step
					// from 69.5 to 70.2 counts toward the 69 band.
					decimal dblMax = Math.Min(lsHistory[idx].Temperature, lsHistory[idx - 1].Temperature);
					decimal dblPeriode = (decimal)lsHistory[idx].StartTime.Subtract(lsHistory[idx - 1].StartTime).TotalSeconds;

					// Only intervals wholly inside the window and longer than 0 but shorter than 6
					// seconds count, so gaps between readings add no time.
					if (lsHistory[idx].StartTime <= endTime && lsHistory[idx - 1].StartTime >= startTime && dblPeriode > 0 && dblPeriode < 6)
					{
						if      (dblMax >= (decimal)70) { t07000 += dblPeriode; }
						else if (dblMax >= (decimal)69) { t06900 += dblPeriode; }
						else if (dblMax >= (decimal)68) { t06800 += dblPeriode; }
						else if (dblMax >= (decimal)67) { t06700 += dblPeriode; }
						else if (dblMax >= (decimal)66) { t06600 += dblPeriode; }
						else if (dblMax >= (decimal)65) { t06500 += dblPeriode; }
						else if (dblMax >= (decimal)64) { t06400 += dblPeriode; }
						else if (dblMax >= (decimal)63) { t06300 += dblPeriode; }
						else if (dblMax >= (decimal)62) { t06200 += dblPeriode; }
						else if (dblMax >= (decimal)61) { t06100 += dblPeriode; }
						else if (dblMax >= (decimal)60) { t06000 += dblPeriode; }
                    }
				}

                // in seconden
                decimal sec01215 = 1215;
				decimal sec01060 = 1060;
				decimal sec00925 = 925;
				decimal sec00807 = 807;
				decimal sec00705 = 705;
				decimal sec00615 = 615;
				decimal sec00537 = 537;
				decimal sec00470 = 470;
				decimal sec00411 = 411;
				decimal sec00360 = 360;
				decimal sec00315 = 315;

				// Each band's seconds are divided by that band's required seconds and summed: 315
				// s at 70 or above gives 1.0 alone, as does 1215 s in the 60 band, and half of
				// each also gives 1.0.
				decimal dblResult = t06000 / sec01215
				                  + t06100 / sec01060
				                  + t06200 / sec00925
				                  + t06300 / sec00807
				                  + t06400 / sec00705
				                  + t06500 / sec00615
				                  + t06600 / sec00537
				                  + t06700 / sec00470
				                  + t06800 / sec00411
				                  + t06900 / sec00360
				                  + t07000 / sec00315;
				return dblResult;
			}
		}

		internal bool IsDisinfectionReady(DateTime startTime, DateTime endTime)
		{
			decimal dblProgress = GetDisinfectionProgress(startTime, endTime);

			// The score must be strictly above 1.05.
			return (dblProgress > (decimal)1.05);
		}

		internal void AddState(UnitState state)
		{
			lock (objLockStateHistory)
			{
				lsHistory.Add(state);
				// Past 6000 entries the oldest 1000 are dropped, so the list holds at most 6000
				// entries after each add.
				if (lsHistory.Count > 6000)
				{
					lsHistory.RemoveRange(0, 1000);
				}
			}
		}

		internal List<UnitState> GetStates(DateTime periodStartTime)
		{
			// Returns a new list that callers can use without the lock, though it holds the same
			// UnitState objects as the history.
			List<UnitState> lsResult = new List<UnitState>();
			
			lock (objLockStateHistory)
			{
				foreach (UnitState item in lsHistory)
				{
					if (item.StartTime >= periodStartTime)
						lsResult.Add(item);
				}
			}
			return lsResult;
		}
	}
}

/*
 * One point of a water consumption graph: a period from StartDate to EndDate and the litres used
 * in it, set once by code in the same assembly and read-only afterwards.
 */
using System;
using System.Diagnostics;

namespace Ixmelor.DoucheSysteem.Weblibs
{
    [DebuggerDisplay("WWaterConsumptionGraphPoint: {StartDate} {WaterConsumptionInLitres}")]
    public class WWaterConsumptionGraphPoint
    {
        private DateTime dtStartDate;
        private DateTime dtEndDate;
        private decimal dWaterConsumptionInLitres;

        public DateTime StartDate
        {
            get { return dtStartDate; }
        }

        public DateTime EndDate
        {
            get { return dtEndDate; }
        }


        public decimal WaterConsumptionInLitres
        {
            get { return dWaterConsumptionInLitres; }
        }

        internal WWaterConsumptionGraphPoint(DateTime startDate, DateTime endDate, double waterConsumptionInLitres)
        {
            this.dtStartDate = startDate;
            this.dtEndDate = endDate;
            // The explicit double-to-decimal cast throws OverflowException for NaN, infinity or
            // values outside decimal's range.
            this.dWaterConsumptionInLitres = (decimal)waterConsumptionInLitres;
        }
    }
}

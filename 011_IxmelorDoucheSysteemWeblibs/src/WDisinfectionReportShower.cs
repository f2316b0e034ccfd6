/*
 * Pairs one unit with its detail line from a disinfection report, so a page can list the units of
 * one disinfection run sorted by unit. One factory looks a report up by id and matches units from
 * the running configuration; the other takes the latest report and matches a caller-supplied WUnit
 * list using the caller's storage manager. Detail lines whose LanAddress matches no unit are left
 * out. The remaining static methods hand report paging and navigation straight through to storage.
 */
using System;
using System.Collections.Generic;
using Ixmelor.DoucheSysteem.Common.Disinfection;
using Ixmelor.DoucheSysteem.Storage;
using Ixmelor.DoucheSysteem.Common.Config;

namespace Ixmelor.DoucheSysteem.Weblibs
{
    public class WDisinfectionReportShower : IComparable
    {
        private WUnit wunit;
        private DisinfectionReport disinfectionReport;
        private DisinfectionReportDetail disinfectionReportDetail;

        public WUnit WUnit
        {
            get { return wunit; }
        }

        public DisinfectionReport DisinfectionReport
        {
            get { return disinfectionReport; }
        }

        public DisinfectionReportDetail DisinfectionReportDetail
        {
            get { return disinfectionReportDetail; }
        }

        /// <summary>
        /// Private, so instances come only from the factories, which always supply a unit, a report
        /// and one detail line of that report.
        /// </summary>
        private WDisinfectionReportShower(WUnit wunit, DisinfectionReport disinfectionReport,
            DisinfectionReportDetail disinfectionReportDetail)
        {
            this.wunit = wunit;
            this.disinfectionReport = disinfectionReport;
            this.disinfectionReportDetail = disinfectionReportDetail;
        }

        /// <summary>
        /// Details and the running configuration are read before the report is checked; a missing
        /// report still yields an empty list rather than null.
        /// </summary>
        public static List<WDisinfectionReportShower> GetDisinfectionReportsShowers(
            int disinfectionId)
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            List<WDisinfectionReportShower> wDisinfectionReports = new List<WDisinfectionReportShower>();

            Configuration runningConfiguration = storageManager.GetRunningConfigFromDb();
            List<DisinfectionReportDetail> drsDetails = storageManager.GetDisinfectionReportDetails(disinfectionId);
            DisinfectionReport dr = storageManager.GetDisinfectionReport(disinfectionId);
            if (dr == null)
            {
                return wDisinfectionReports;
            }
            foreach (DisinfectionReportDetail drd in drsDetails)
            {
                WUnit wunit = null;
                // The loop does not stop at the first match, so when several units share a
                // LanAddress the last one wins; each match builds a new WUnit.
                foreach (UnitCfg unitCfg in runningConfiguration.Units)
                {
                    if (unitCfg.LanAddress == drd.LanAddress)
                    {
                        wunit = new WUnit(unitCfg);
                    }
                }
                if (wunit != null)
                {
                    WDisinfectionReportShower wDisinfectionReport = new WDisinfectionReportShower(
                        wunit,
                        dr,
                        drd);
                    wDisinfectionReports.Add(wDisinfectionReport);
                }
            }
            // Sort uses CompareTo below, so rows come out in the order defined by WUnit.CompareTo.
            wDisinfectionReports.Sort();
            return wDisinfectionReports;
        }


        /// <summary>
        /// Needs no current context because storage is passed in; the returned rows share the
        /// caller's WUnit instances rather than copies.
        /// </summary>
        public static List<WDisinfectionReportShower> GetDisinfectionReportsShowers(
            List<WUnit> units, StorageManager storageManager)
        {
            DisinfectionReport dr =
                storageManager.GetLastDisinfectionReport();
            List<WDisinfectionReportShower> wDisinfectionReports = new List<WDisinfectionReportShower>();
            if (dr == null)
            {
                return wDisinfectionReports;
            }

            List<DisinfectionReportDetail> drdetails = storageManager.GetDisinfectionReportDetails(dr.Id);
            foreach (DisinfectionReportDetail drd in drdetails)
            {
                WUnit wunit = null;
                foreach (WUnit unit in units)
                {
                    // As in the other factory, the last unit with a matching LanAddress wins.
                    if (unit.LanAddress == drd.LanAddress)
                    {
                        wunit = unit;
                    }
                }
                if (wunit != null)
                {
                    WDisinfectionReportShower wDisinfectionReport = new WDisinfectionReportShower(
                        wunit,
                        dr,
                        drd);
                    wDisinfectionReports.Add(wDisinfectionReport);
                }
            }
            wDisinfectionReports.Sort();
            return wDisinfectionReports;
        }

        /// <summary>
        /// These helpers each open storage from the current context and return the storage result
        /// unchanged, for paging and for stepping between reports by id.
        /// </summary>
        public static List<DisinfectionReport> GetDisinfectionReports(int startIndex,
            int length)
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            return storageManager.GetDisinfectionReports(startIndex, length);
        }

        public static int GetIdNextDisinfection(int disinfectionId)
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            return storageManager.GetIdNextDisinfection(disinfectionId);
        }

        public static int GetIdLastDisinfection()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            return storageManager.GetIdLastDisinfection();
        }

        public static int GetIdPreviousDisinfection(int disinfectionId)
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            return storageManager.GetIdPreviousDisinfection(disinfectionId);
        }

        public static int GetTotalCountDisinfectionReports()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            return storageManager.GetTotalCountDisinfectionReports();
        }
      
        /// <summary>
        /// Anything that is not a WDisinfectionReportShower, null included, compares as equal;
        /// otherwise order follows the two units' CompareTo.
        /// </summary>
        public int CompareTo(object obj)
        {
            WDisinfectionReportShower other = obj as WDisinfectionReportShower;
            if (other == null)
            {
                return 0;
            }
            return this.WUnit.CompareTo(other.WUnit);
        }



    }
}

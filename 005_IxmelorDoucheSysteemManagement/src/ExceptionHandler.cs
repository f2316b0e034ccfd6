/*
 * Shows a blocking Windows Forms message box for an exception, with text from LH.GetPhrases picked
 * by the exception's exact runtime type. Known unit, configuration and group failures each map to
 * their own eLogMessageTypes phrase. Any other exception gets the General phrase with its own
 * Message appended.
 */
using System;
using Ixmelor.DoucheSysteem.Common;
using static Ixmelor.DoucheSysteem.Domain.UnitCommunicationModule;

namespace Ixmelor.DoucheSysteem.Management
{
    public class ExceptionHandler
    {
        /// <summary>
        /// ep must not be null, because the first GetType call would throw a
        /// NullReferenceException.
        /// </summary>
        public static void HandleException(Exception ep)
        {
            // Types are compared for exact equality, not with "is", so a subclass of a listed
            // exception skips its branch and reaches the General fallback.
            if (ep.GetType() == typeof(CannotSetUnitValveException))
            {
                System.Windows.Forms.MessageBox.Show(LH.GetPhrases(eLogMessageTypes.CannotSetUnitValveException));
            }
            else if (ep.GetType() == typeof(CannotStartUnitException))
            {
                System.Windows.Forms.MessageBox.Show(LH.GetPhrases(eLogMessageTypes.CannotStartUnitException));
            }

            else if (ep.GetType() == typeof(CannotStopUnitException))
            {
                System.Windows.Forms.MessageBox.Show(LH.GetPhrases(eLogMessageTypes.CannotStopUnitException));
            }

            else if (ep.GetType() == typeof(SetConfigPropertyFailsException))
            {
                System.Windows.Forms.MessageBox.Show(LH.GetPhrases(eLogMessageTypes.SetConfigPropertyFailsException));
            }

            else if (ep.GetType() == typeof(CommunicationWithUnitFailsException))
            {
                // The phrase key is named differently from the exception here:
                // NoCommunicationWithUnit.
                System.Windows.Forms.MessageBox.Show(LH.GetPhrases(eLogMessageTypes.NoCommunicationWithUnit));
            }
            else if (ep.GetType() == typeof(Domain.Units.Unit.ShowerMayNotInRunningModeIfThreeWayValveIsOpenException))
            {
                System.Windows.Forms.MessageBox.Show(LH.GetPhrases(eLogMessageTypes.ShowerMayNotInRunningModeIfThreeWayValveIsOpen));
            }
            else if (ep.GetType() == typeof(Domain.CCU.GroupStillInUseException))
            {
                System.Windows.Forms.MessageBox.Show(LH.GetPhrases(eLogMessageTypes.GroupStillInUse));
            }
            else if (ep.GetType() == typeof(CannotSetTempOffsetException))
            {
                System.Windows.Forms.MessageBox.Show(LH.GetPhrases(eLogMessageTypes.CannotSetTempOffset));
            }
            else
                System.Windows.Forms.MessageBox.Show(LH.GetPhrases(eLogMessageTypes.General) + ": " + ep.Message);
        }
    }
}

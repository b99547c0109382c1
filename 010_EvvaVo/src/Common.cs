/*
 * Orders sets of communication phases and holds a parameter's startup settings. HasFlag tests a
 * phase bit, CompareFlag ranks two sets on one bit, and Compare applies CompareFlag from Init down
 * to SafeOp, so the set holding the earliest of those phases sorts first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace EvvaVo
{
    public class CommunicationPhasesHelper
    {
        /// <summary>
        /// True only when every bit of flag is also set in val, so a zero flag matches any value.
        /// </summary>
        static public bool HasFlag(CommunicationPhases val, CommunicationPhases flag)
        {
            if((val & flag) == flag)
                return true;

            return false;
        }

        /// <summary>
        /// Example: Init against PreOp fails the Init check only for val2, so CompareFlag returns
        /// -1 and Init sorts first. Cycle and any other bits are never examined, so Cycle against
        /// None gives 0.
        /// </summary>
        static public int Compare(CommunicationPhases val1, CommunicationPhases val2)
        {
            if (val1 == val2)
                return 0;

            int r = 0;

            r = CompareFlag(val1, val2, CommunicationPhases.Init);
            if (r != 0)
                return r;

            r = CompareFlag(val1, val2, CommunicationPhases.Boot);
            if (r != 0)
                return r;

            r = CompareFlag(val1, val2, CommunicationPhases.PreOp);
            if (r != 0)
                return r;

            r = CompareFlag(val1, val2, CommunicationPhases.SafeOp);
            if (r != 0)
                return r;

            return 0;
        }

        /// <summary>
        /// Returns -1 when only val1 has the flag and 1 when only val2 has it. When both or neither
        /// have it the result is 0, and Compare moves on to the next phase.
        /// </summary>
        static public int CompareFlag(CommunicationPhases val1, CommunicationPhases val2, CommunicationPhases flag)
        {
            if (HasFlag(val1, flag) && HasFlag(val2, flag))
                return 0;

            if(HasFlag(val1, flag) && !HasFlag(val2, flag))
                return -1;

            if (!HasFlag(val1, flag) && HasFlag(val2, flag))
                return 1;

            return 0;
        }
    }

    /// <summary>
    /// The owning DriveParameter hands this object out by reference through its Startup property.
    /// </summary>
    public class StartupProp
    {
        public CommunicationPhases startup_phase = CommunicationPhases.None;
        public UInt16 startup_number = 0;
    }
}

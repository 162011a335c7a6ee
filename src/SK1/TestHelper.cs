/*
 * Holds shared state and a caller check for the SK1 types. The static constructor fills a list of
 * allowed plug-in GUIDs, and the class keeps a single slot for the DataManipulationMgr.
 * VerifyCallingPlugin walks the current call stack and returns once a frame from index 2 upward
 * belongs to an assembly whose PlugInGuidAttribute GUID is on the list; otherwise it ends the
 * process. The slot's setter stores a manager only when the slot is empty, or stores null to clear
 * it, so the first registered instance stays until it is cleared.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    internal static class TestHelper
    {
        #region PlugIn-GUIDs
        /// <summary>
        /// These are the allowed callers; an assembly carrying one of these GUIDs in its
        /// PlugInGuidAttribute passes VerifyCallingPlugin.
        /// </summary>
        private static readonly Guid ID_TEST_DRIVER_SAFETY = new Guid("3156DF7F-DFE2-431c-922C-A0BC31AFC74E");
        private static readonly Guid ID_TEST_DRIVER_SCRIPTING = new Guid("1D246F4F-8C1C-4a0c-8659-A27927C79BCF");
        private static readonly Guid ID_MT_SAFETYGSDMLCONVERTER = new Guid("8979E070-ED45-4CD3-9B14-C5F22E2E3E66");
        #endregion

        /// <summary>
        /// Bits per byte, for turning byte counts into bit counts.
        /// </summary>
        internal const uint BITS_PER_BYTE = 8;

        /// <summary>
        /// This runs after the field initializers and before any member is used, so the null
        /// initializer is replaced by the filled list before anything reads it.
        /// </summary>
        static TestHelper()
        {
            TestHelperInit();
        }

        private static void TestHelperInit()
        {
            s_kosherCallingAssemblies = new List<Guid>();
            s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SAFETY);
            s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SCRIPTING);
            s_kosherCallingAssemblies.Add(ID_MT_SAFETYGSDMLCONVERTER);
        }

        // Liste der GUIDs der Plug-ins, die das Objekt erstellen, Eigenschaften lesen, Leseaufrufe, Ereignisaufrufe, Methodenaufrufe etc. von PlugIns aus ausführen dürfen
        private static List<Guid> s_kosherCallingAssemblies = null;
        internal static List<Guid> KosherCallingAssemblies 
        { 
            get
            {
                return s_kosherCallingAssemblies;
            }
        }

        // Verwaltung des Datenmanipulationsmanagers. Es darf pro Testprogramm immer nur einer instanziert werden
        private static DataManipulationMgr s_dataManipulationManager = null;
        internal static DataManipulationMgr DataManipulationManager 
        { 
            get 
            {
                return TestHelper.s_dataManipulationManager;
            }
            // Example: the slot holds manager A; setting B is ignored and A stays; setting null
            // empties the slot, after which B can be stored.
            set 
            {
                if (TestHelper.s_dataManipulationManager == null)
                {
                    TestHelper.s_dataManipulationManager = value;
                }
                else
                {
                    if (value == null)
                    {
                        TestHelper.s_dataManipulationManager = null;
                    } 
                    else
                    {
                        DoNothingButRespectCodingRules();
                    }                
                }
            } 
        }

        /// <summary>
        /// Has no effect, so each else branch that calls it behaves as if it were empty.
        /// </summary>
        internal static void DoNothingButRespectCodingRules()
        {
            return;
        }

        // Überprüfung, ob das aufrufende Plug-In das Objekt erstellt,  die Eigenschaften etc. abfragen, etc.
        internal static void VerifyCallingPlugin()
        {
            // Passing false skips file and line information, which the check does not need.
            StackFrame[] stackFrames = (new StackTrace(false)).GetFrames();
            // With fewer than two frames there is no caller to inspect, and the process exits with
            // code 1.
            if ((stackFrames == null) || (stackFrames.Length < 2))
            {
                Environment.Exit(1);
                return;                
            }

            TestHelper.DoNothingButRespectCodingRules();
            // A null list skips the check and lets every caller through.
            if (TestHelper.KosherCallingAssemblies == null)
            {
                return;
            }

            TestHelper.DoNothingButRespectCodingRules();
            // Frames 0 and 1 are this method and its direct caller, so the search begins with the
            // callers above them.
            for (int i = 2; i < stackFrames.Length; ++i)
            {
                // Each frame's declaring type's assembly is asked for PlugInGuidAttribute,
                // inherited ones included; the first GUID found on the list returns at once.
                foreach (object customAttribute in stackFrames[i].GetMethod().DeclaringType.Assembly.GetCustomAttributes(typeof(PlugInGuidAttribute), true))
                {
                    PlugInGuidAttribute plugInGuidAttribute = customAttribute as PlugInGuidAttribute;
                    if (plugInGuidAttribute != null)
                    {
                        if (TestHelper.KosherCallingAssemblies.Contains(plugInGuidAttribute.Guid))
                        {
                            return;
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }
                    }
                    else
                    {
                        TestHelper.DoNothingButRespectCodingRules();
                    }
                }
            }

            // This is reached only when no frame matched; the process exits with code 0, and
            // Environment.Exit does not return, so the line after it never runs.
            Environment.Exit(0);
            return;
        }
    }
}

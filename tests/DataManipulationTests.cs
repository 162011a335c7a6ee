/*
 * These tests check that a DataManipulationMgr sees each object the converter handles, by its
 * identifier, and can replace it before the SDD is written. Conversion runs through Host.Convert.
 * Each test unregisters its manager in a finally block, because the registration is held in a
 * static slot and would otherwise carry over into the next test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.SafetyGSDMLConverter.SK1;
using Xunit;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.Tests
{
  public class DataManipulationTests
  {
    [Fact]
    public void RegisteredManagerSwapsTheInputs()
    {
      List<string> seen = new List<string>();
      DataManipulationMgr manager = new DataManipulationMgr();
      manager.IncomingObject += (sender, e) =>
      {
        seen.Add(e.DataIdentifier);
        if (e.DataIdentifier == "Inputs")
        {
          // Replacing ObjectData makes the converter use SafeInputs instead of hostInputs. The
          // first channel's description therefore comes from the T_IN default text.
          e.ObjectData = Host.SafeInputs();
        }
      };
      try
      {
        // The host's inputs do not fit the I/O structure checksum; the swapped ones do.
        IODataList hostInputs = Host.List(Host.Item(IoDataType.I32, "T_OTHER"));
        XElement sdd = Host.Convert(Host.SafeConverter(), hostInputs, Host.SafeOutputs(), out bool written, out uint _);

        Assert.True(written);
        Assert.Equal(new[] { "Safe inputs", "T_PRESSURE" },
                     Host.Channels(sdd, "inputs").Select(c => (string)c.Attribute("description")));
        // The events arrive in this fixed order.
        Assert.Equal(new[] { "Inputs", "Outputs", "FParameterRecordData" }, seen);
      }
      finally
      {
        // This frees the static slot so that a later manager can register.
        manager.Unregister();
      }
    }

    [Fact]
    public void SecondManagerStaysUnregisteredUntilTheFirstUnregisters()
    {
      DataManipulationMgr first = new DataManipulationMgr();
      DataManipulationMgr second = new DataManipulationMgr();
      DataManipulationMgr third = null;
      int secondCalls = 0;
      int thirdCalls = 0;
      second.IncomingObject += (sender, e) => secondCalls++;
      try
      {
        ConvertStandard();
        Assert.Equal(0, secondCalls);

        // A manager created before this call stays unregistered. Only one created afterwards, like
        // third, receives events.
        first.Unregister();
        third = new DataManipulationMgr();
        third.IncomingObject += (sender, e) => thirdCalls++;
        ConvertStandard();
        Assert.Equal(0, secondCalls);
        // A standard conversion raises two events, one fewer than the safe conversion.
        Assert.Equal(2, thirdCalls);
      }
      finally
      {
        first.Unregister();
      }
    }

    private static void ConvertStandard()
    {
      Host.Convert(Host.Factory().GetSubmoduleConverter(), new IODataList(), new IODataList(), out bool written, out uint _);
      Assert.True(written);
    }
  }
}

/*
 * Creates converters for the host's IConverterFactory: both getters return a new GSDMLConverter
 * that differs only in the flag passed, false for ordinary submodules and true for safe ones.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
  [ConditionalActivateMessages("AP.Safety")]
  [TypeGuidAttribute("{FC467070-0B50-4296-B95D-FACFDF418762}")]
  internal class GSDMLConverterFactory : IConverterFactory
  {
    public GSDMLConverterFactory()
    {
    }


    public ISubmoduleConverter GetSubmoduleConverter()
    {
      return new GSDMLConverter(false);
    }


    public ISafeSubmoduleConverter GetSafeSubmoduleConverter()
    {

      return new GSDMLConverter(true);
    }
  }
}

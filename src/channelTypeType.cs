using System.Xml.Serialization;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public enum channelTypeType
    {

        /// <remarks/>
        bits,
        /// <remarks/>
        @int,
        /// <remarks/>
        @uint,
        /// <remarks/>
        @float,
        /// <remarks/>
        @struct,
        /// <remarks/>
        array,
    }
}

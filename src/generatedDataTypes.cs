using System.Xml.Serialization;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public enum params_facetTypeCrc_infoDirection
    {

        /// <remarks/>
        forward,
        /// <remarks/>
        backward,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public enum params_facetTypeCrc_infoModification
    {

        /// <remarks/>
        none,
        /// <remarks/>
        reflect_input,
        /// <remarks/>
        reflect_output,
        /// <remarks/>
        reflect_both,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public enum params_facetTypeParamDisplay_format
    {

        /// <remarks/>
        @default,
        /// <remarks/>
        hex,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public enum params_facetTypeParamType
    {

        /// <remarks/>
        int_32,
        /// <remarks/>
        int_64,
        /// <remarks/>
        @enum,
        /// <remarks/>
        blob,
        /// <remarks/>
        text,
        /// <remarks/>
        float_32,
        /// <remarks/>
        float_64,
    }
}

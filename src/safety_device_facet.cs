using System.Xml.Serialization;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter
{
    /// <summary>
    /// The safety device description (SDD) that SDDBuilder fills and the converter writes.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    [System.Xml.Serialization.XmlRootAttribute("safety_device_facet")]
    public class safety_device_facet
    {
        /// <remarks/>
        public safety_device_facetInfo info;

        /// <remarks/>
        public safety_device_facetProtocol_info protocol_info;

        /// <remarks/>
        public safety_device_facetIo_structure io_structure;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("parameters")]
        public params_facetType[] parameters;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class safety_device_facetInfo
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string file_id;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string device_info;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string creator_info;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class safety_device_facetProtocol_info
    {
        /// <remarks/>
        public safety_device_facetProtocol_infoProtocol_type protocol_type;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("blob_section")]
        public safety_device_facetProtocol_infoBlob_section[] stack_params_info;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint protocol_params_facet;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint module_adr_param;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool module_adr_paramSpecified;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class safety_device_facetProtocol_infoProtocol_type
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool fail_safe;

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public uint Value;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class safety_device_facetProtocol_infoBlob_section
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bit_offset;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bit_length;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class safety_device_facetIo_structure
    {
        /// <remarks/>
        public io_sectionType inputs;

        /// <remarks/>
        public io_sectionType outputs;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool motorola;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class io_sectionType
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("channel")]
        public channelType[] channel;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bit_length;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class channelType
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("channel")]
        public channelType[] channel;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public channelTypeType type;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string logical_type;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bit_offset;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bit_length;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint elements;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool elementsSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class params_facetType
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("param")]
        public params_facetTypeParam[] param_list;

        /// <remarks/>
        public params_facetTypeCrc_info crc_info;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint blob_size;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool motorola;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool has_unit;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class params_facetTypeParam
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("range", typeof(params_facetTypeParamRange))]
        [System.Xml.Serialization.XmlElementAttribute("enum_value", typeof(params_facetTypeParamEnum_value))]
        public object[] Items;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint id;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public params_facetTypeParamType type;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bit_offset;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bit_length;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string default_value;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool hide;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool read_only;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class params_facetTypeParamRange
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long lower;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long upper;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class params_facetTypeParamEnum_value
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long value;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class params_facetTypeCrc_info
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("blob_section")]
        public params_facetTypeCrc_infoBlob_section[] blob_section;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bit_offset;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bit_length;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint polynom;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint start_value;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint xor_mask;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint null_substitute;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public params_facetTypeCrc_infoModification modification;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public params_facetTypeCrc_infoDirection direction;
    }

    /// <remarks/>
    [ConditionalActivateMessages("AP.Safety")]
    public class params_facetTypeCrc_infoBlob_section
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bit_offset;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bit_length;
    }
}

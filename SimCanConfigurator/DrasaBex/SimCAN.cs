namespace DrasaBex {
    using System.Xml.Serialization;
    using System;
    using System.Collections.Generic;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.w3schools.com")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.w3schools.com", IsNullable=false)]
    public class SIMCAN {
        
        private System.Collections.Generic.List<SIMCANBRIDGE> bRIDGEField;
        
        private System.Collections.Generic.List<SIMCANCAN> cANField;
        
        private System.Collections.Generic.List<SIMCANFAULTS> fAULTSField;
        
        public SIMCAN() {
            this.cANField = new System.Collections.Generic.List<SIMCANCAN>();
            this.bRIDGEField = new System.Collections.Generic.List<SIMCANBRIDGE>();
            this.fAULTSField = new System.Collections.Generic.List<SIMCANFAULTS>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("BRIDGE", typeof(SIMCANBRIDGE))]
        public System.Collections.Generic.List<SIMCANBRIDGE> BRIDGE {
            get {
                return this.bRIDGEField;
            }
            set {
                this.bRIDGEField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CAN", typeof(SIMCANCAN))]
        public System.Collections.Generic.List<SIMCANCAN> CAN {
            get {
                return this.cANField;
            }
            set {
                this.cANField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("FAULTS", typeof(SIMCANFAULTS))]
        public System.Collections.Generic.List<SIMCANFAULTS> FAULTS {
            get {
                return this.fAULTSField;
            }
            set {
                this.fAULTSField = value;
            }
        }

        public static SIMCAN DeserializeFromXML(string path)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SIMCAN));

            SIMCAN simcan;

            using (System.IO.TextReader reader = new System.IO.StreamReader(path))
            {
                simcan = (SIMCAN)serializer.Deserialize(reader);
            }

            return simcan;
        }

        public static void SerializeToXML(string path, SIMCAN deserializedSIMCAN){
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SIMCAN));

            using (System.IO.TextWriter writer = new System.IO.StreamWriter(path))
            {
                serializer.Serialize(writer, deserializedSIMCAN);
            }

        }

        public void SerializeToXML(string path)
        {
            SerializeToXML(path, this);
        }
    }
}

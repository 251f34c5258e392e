namespace DrasaBex {
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.w3schools.com")]
    public class SIMCANBRIDGE : IComparable<SIMCANBRIDGE>  {
        
        private string fromField;
        
        private string toField;
        
        public SIMCANBRIDGE() {
        }

        public SIMCANBRIDGE(string from, string to)
        {
            this.fromField = from;
            this.toField = to;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string from {
            get {
                return this.fromField;
            }
            set {
                this.fromField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string to {
            get {
                return this.toField;
            }
            set {
                this.toField = value;
            }
        }

        public int CompareTo(SIMCANBRIDGE bridge)
        {
            int result = String.Compare(this.from, bridge.from);
            return result == 0 ? String.Compare(this.to, bridge.to) : result;
        }
    }
}

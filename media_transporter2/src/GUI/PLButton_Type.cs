/*
 * Names three button modes: Normal at 0, MultiOK at 1 and SingleOnly at 2.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace media_transporter2.GUI {
    public enum PLButton_Type {

        Normal = 0,
        MultiOK = 1, 
        SingleOnly = 2,  
    }

}

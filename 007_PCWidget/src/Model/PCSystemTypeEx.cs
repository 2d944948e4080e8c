using System;

namespace PCWidget.Model
{
    /// <summary>
    /// Values are implicit, 0 to 9 in declaration order, as the trailing comments show. Inserting a
    /// member renumbers everything after it.
    /// </summary>
    public enum PCSystemTypeEx
    {
        //
        // The unspecified system.
        //
        Unspecified,//0x00,

        //
        // A desktop system. 
        //
        Desktop,//0x01,

        //
        // A mobile system. 
        //
        Mobile,//0x02,

        //
        // A Workstation system.
        //
        Workstation,//0x03,

        //
        // An Enterprise Server system.
        //
        EnterpriseServer,//0x04,

        //
        // A Small Office and Home Office Server.
        //
        SOHOServer,//0x05,

        //
        // An appliance PC.
        //
        AppliancePC,//0x06,

        //
        // A performance server.
        //
        PerformanceServer,//0x07,

        //
        // A Slate Type.
        //
        Slate,//0x08,

        //
        // The maximum value.
        //
        Maximum//0x09,
    };
}

namespace WpfApp.Homepage.NPA
{
    /// <summary>
    /// The amplifier page's channels. CHANxy is the page's box "Chanxy": group x (1/2 power,
    /// 3/4 current, 5/6 voltage, 7 impedance; odd groups the left side, even the right) and
    /// channel y. The L/R names are the ones the page's checks use; each right-side name is its
    /// left-side name plus 10.
    /// </summary>
    public enum Channel : uint
    {
        CHAN10 = 10, CHAN11, CHAN12, CHAN13,
        CHAN20 = 20, CHAN21, CHAN22, CHAN23,
        CHAN30 = 30, CHAN31, CHAN32, CHAN33,
        CHAN40 = 40, CHAN41, CHAN42, CHAN43,
        CHAN50 = 50, CHAN51, CHAN52, CHAN53,
        CHAN60 = 60, CHAN61, CHAN62, CHAN63,
        CHAN70 = 70, CHAN71, CHAN72, CHAN73,

        /// <summary>The power channels (Chan10–Chan13, Chan20–Chan23), as SetLimit checks them.</summary>
        LCHAN70 = 10, LCHAN71, LCHAN72, LCHAN73,
        RCHAN70 = 20, RCHAN71, RCHAN72, RCHAN73,

        /// <summary>The current channels (Chan30–Chan33, Chan40–Chan43).</summary>
        LCHAN30 = 30, LCHAN31, LCHAN32, LCHAN33,
        RCHAN30 = 40, RCHAN31, RCHAN32, RCHAN33,

        /// <summary>The high-impedance range boxes; the page accepts them as 190 and 200.</summary>
        LCHAN39 = 199,
        RCHAN39 = 209,

        /// <summary>The voltage-limit channels SetLimit picks by a key's last character.</summary>
        LCHAN113 = 113, LCHAN114, LCHAN115, LCHAN116, LCHAN117, LCHAN118, LCHAN119, LCHAN120,
        RCHAN110 = 120, RCHAN111, RCHAN112, RCHAN113, RCHAN114,
        RCHAN116 = 126,
        RCHAN120 = 130,
    }

    /// <summary>
    /// The amplifier's parameters the page reads one at a time (cAMP.GetOneParams), by number; the
    /// name is the parameter's key on the device. Left-side numbers are as named, right-side ones
    /// ten higher: xCHAN33 the last channel's voltage (whose range GetRagRange gives), xCHAN39 the
    /// high-impedance range, xCHAN6y the power limits, xCHAN11y the voltage limits and xCHAN16y the
    /// current limits of channel y.
    /// </summary>
    public enum Rs
    {
        LCHAN33 = 33,
        RCHAN33 = 43,
        LCHAN39 = 39,
        RCHAN39 = 49,
        LCHAN60 = 60, LCHAN61, LCHAN62, LCHAN63,
        RCHAN60 = 70, RCHAN61, RCHAN62, RCHAN63,
        LCHAN110 = 110, LCHAN111, LCHAN112, LCHAN113,
        RCHAN110 = 120, RCHAN111, RCHAN112, RCHAN113,
        LCHAN160 = 160, LCHAN161, LCHAN162, LCHAN163,
        RCHAN160 = 170, RCHAN161, RCHAN162, RCHAN163,
    }

    /// <summary>How an amplifier channel works; in the order of the page's work-mode boxes.</summary>
    public enum Work_Mode
    {
        Transparent,
        Silent,
        BridgeOutput,
        EPOutput,
        EPfunction,
        Auto,
        CCOutput,
        CROutput,
        CVOutput,
        OPOutput,
        OCOutput,
        OROutput,
        SVOutput,
        EUT,
    }

    /// <summary>A channel number on the amplifier's left or right side, as the page's captions show it.</summary>
    public enum LeftRight
    {
    }

    /// <summary>How a read of the amplifier ended.</summary>
    public enum Ret : uint
    {
        Success = 0,
        /// <summary>The device did not answer, or has no such parameter.</summary>
        Failed = 1,
    }
}

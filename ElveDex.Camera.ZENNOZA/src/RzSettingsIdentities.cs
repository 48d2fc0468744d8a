/*
 * Holds fixed GUID keys, exposed as static read-only fields named Constrast, Exposure, Gain,
 * GainR, GainG and GainB, used to identify individual settings.
 */
using System;

namespace ElveDex.Camera.ZENNOZA {
    public static class RzSettingsIdentities {
        public static readonly Guid Constrast = new Guid("A01D55C5-4F21-4C90-BE01-9426252EC525");
        public static readonly Guid Exposure = new Guid("26AF62DB-770C-4490-AD5E-31F58E563A7E");
        public static readonly Guid Gain = new Guid("72B699D4-FB03-4850-8D67-3ECCAACBF5B7");

        public static readonly Guid GainR = new Guid("A23F7B00-21B0-4C29-8D62-DF4C8A48C23F");
        public static readonly Guid GainG = new Guid("7B3B8268-3CF0-4203-9617-19C86157A664");
        public static readonly Guid GainB = new Guid("566C2DE2-97E6-46FF-B030-C521C7716C5A");
    }
}

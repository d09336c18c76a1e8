using System;

namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    ///  Start of GCDWS61.03.01
    /// </summary>
    [Flags]
    public enum MatrixCfsModelType : long
    {
        /// <summary>
        /// No Model
        /// </summary>
        None = 0x00000000, // 0000 0000

        /// <summary>
        /// Everything default 8b10 (0b01) with the exception of BSD fields 0x1D 0x1E 0x1F where they are encoded with 0x10 0x10 0x0D
        /// --> all default setting in BSD webex
        /// </summary>
        MatrixSubscriber = 0x00000001, // 0000 0001

        /// <summary>
        /// This is a single bit. Combined groups below are bitwise ORs, so a model may match
        /// several flags.
        /// </summary>
        ParadiseSubscriberNormal = 0x00000002, // 0000 0010 (3720, 5780)

        ParadisePA = 0x00000004, // 0000 0100

        /// <summary>
        /// The trailing remark says this model is not in the codeplug file, so codeplug data never
        /// sets this bit.
        /// </summary>
        ParadiseLightSubscriber = 0x00000008, // 0000 1000 - Not in Codeplug file

        /// <summary>
        ///  GCDWS61.04.01
        /// </summary>
        // This is for Thin Cyper Repeater
        CypherRepeater = 0x00000010, // 0001 0000 - Not in Codeplug file

        /// <summary>
        /// END of GCDWS61.04.01
        /// </summary>
        BanditRepeater = 0x00000020, // 0010 0000

        ParadiseRepeaterNormal = 0x00000040, // 0100 0000

        DMR3Controller = 0x00000080, // 1000 0000

        ParadiseRepeaterAndros = 0x00000100, // 1 0000 0000

        /// <summary>
        /// This covers only Normal and PA (value 0x06). It leaves out ParadiseLightSubscriber,
        /// which AllSubscriber (0x0F) does include.
        /// </summary>
        ParadiseSubscriber = ParadiseSubscriberNormal | ParadisePA, // 0000 0110

        /// <summary>
        /// All Subscribers
        /// </summary>
        AllSubscriber = MatrixSubscriber | ParadiseSubscriberNormal | ParadisePA | ParadiseLightSubscriber, // 0000 1111

        /// <summary>
        /// Pritatro Expanded Repeaters
        /// </summary>
        MatrixRepeater = CypherRepeater | BanditRepeater, // 0011 0000

        /// <summary>
        /// This equals 0x140: it joins Normal (0x40) and Andros (0x100).
        /// </summary>
        ParadiseRepeater = ParadiseRepeaterNormal | ParadiseRepeaterAndros, // 1 0100 0000

        /// <summary>
        /// All Pritatro Expanded Repeaters
        /// </summary>
        AllRepeater = MatrixRepeater | ParadiseRepeater, // 1 0111 0000

        /// <summary>
        /// This is 0xFFFFFFFF on a long base, so only the low 32 bits are set. A flag placed at bit
        /// 32 or higher would fall outside AllModels.
        /// </summary>
        AllModels = 0xFFFFFFFF,
    }
}

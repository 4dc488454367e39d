/*
 * Declares the LAV video decoder's enums and its settings and status COM interfaces. Each method
 * maps to a native vtable slot by its place in the declaration, so the filter fixes the order.
 * Under PreserveSig, most setters return an HRESULT as int, while many getters return the setting
 * itself and so cannot report a failure. Enum members cross to the filter as plain integers,
 * either by position or by the explicit values written.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvotor.DirectX.DirectShowLib {
    /// <summary>
    /// Implicit values follow position, so a member added anywhere but the end renumbers every
    /// later codec.
    /// </summary>
    public enum LAVVideoCodec {
        H264, VC1, MPEG1, MPEG2, MPEG4, MSMPEG4, VP8, WMV3, WMV12, MJPEG, Theora, FLV1, VP6, SVQ, H261,
        H263, Indeo, TSCC, Fraps, HuffYUV, QTRle, DV, Bink, Smacker, RV12, RV34, Lagarith, Cinepak,
        Camstudio, QPEG, ZLIB, QTRpza, PNG, MSRLE, ProRes, UtVideo, Dirac, DNxHD, MSVideo1, Codec8BPS,
        LOCO, ZMBV, VCR1, Snow, FFV1, v210, JPEG2000, VMNC, FLIC, G2M, ICOD, THP, HEVC, VP9, TrueMotion,
        VP7, H264MVC, CineformHD, MagicYUV, AV1, VVC, VP4, FIC, APV
    }

    /// <summary>
    /// Values are explicit and skip 2, so this enum is not positional; a new member needs its own
    /// explicit number.
    /// </summary>
    public enum LAVVideoHWCodec {
        H264 = 0,
        VC1 = 1,
        MPEG2 = 3,
        MPEG4 = 4,
        MPEG2DVD = 5,
        HEVC = 6,
        VP9 = 7,
        H264MVC = 8,
        AV1 = 9
    }

    /// <summary>
    /// Positional like LAVVideoCodec, so these index numbers are what the filter receives.
    /// </summary>
    public enum LAVOutputPixelFormat {
        YV12, NV12, YUY2, UYVY, AYUV, P010, P210, Y410, P016, P216, Y416, RGB32, RGB24, v210, v410,
        YV16, YV24, RGB48
    }

    /// <summary>
    /// The RGB output range: Auto keeps the input's, Limited is 16-235, Full is 0-255.
    /// </summary>
    public enum ConvertYUVtoRGB {
        Auto, Limited, Full
    }

    public enum LAVDeinterlaceFieldOrder {
        Auto, TopFieldFirst, BottomFieldFirst
    }

    /// <summary>
    /// Both CheckHWAccelSupport and SetHWAccel take this type and GetHWAccel returns it, so its
    /// order matters in both directions.
    /// </summary>
    public enum LAVHWAcceleration {
        None, CUDA, QuickSync, DXVA2CopyBack, DXVA2Native, D3D11
    }

    /// <summary>
    /// CheckHWAccelSupport's answer: Active means supported and currently running.
    /// </summary>
    public enum LAVHWAccelerationStatus {
        Unsupported, Supported, Active
    }

    public enum LAVHWDeinterlaceMode {
        Weave, BOB, Hardware
    }

    public enum LAVDeinterlaceOutput {
        FramePerField, FramePerTwoFields
    }

    public enum LAVSWDeinterlaceMode {
        None, YADIF, W3FDIFSimple, W3FDIFComplex, BWDIF
    }

    public enum LAVDitherMode {
        Ordered, Random
    }

    /// <summary>
    /// The video decoder's settings. The methods follow the native vtable order.
    /// </summary>
    [ComImport]
    [Guid("FA40D6E9-4D38-4761-ADD2-71A9EC5FD32F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILAVVideoSettings {
        [PreserveSig] int SetRuntimeConfig(bool runtimeConfig);
        [PreserveSig] bool GetFormatConfiguration(LAVVideoCodec codec);
        [PreserveSig] int SetFormatConfiguration(LAVVideoCodec codec, bool enabled);
        [PreserveSig] int SetNumThreads(int threads);
        /// <summary>
        /// Returns the thread count itself, not an HRESULT as SetNumThreads does.
        /// </summary>
        [PreserveSig] int GetNumThreads();
        [PreserveSig] int SetStreamAR(bool streamAR);
        [PreserveSig] bool GetStreamAR();
        [PreserveSig] bool GetPixelFormat(LAVOutputPixelFormat format);
        [PreserveSig] int SetPixelFormat(LAVOutputPixelFormat format, bool enabled);
        [PreserveSig] int SetRGBOutputRange(ConvertYUVtoRGB range);
        [PreserveSig] ConvertYUVtoRGB GetRGBOutputRange();
        [PreserveSig] int SetDeintFieldOrder(LAVDeinterlaceFieldOrder order);
        [PreserveSig] LAVDeinterlaceFieldOrder GetDeintFieldOrder();
        [PreserveSig] int SetDeintAggressive(bool aggressive);
        [PreserveSig] bool GetDeintAggressive();
        [PreserveSig] int SetDeintForce(bool force);
        [PreserveSig] bool GetDeintForce();
        /// <summary>
        /// The int is the filter's answer as a LAVHWAccelerationStatus number: by that enum's
        /// positions, 0 is Unsupported, 1 Supported and 2 Active.
        /// </summary>
        [PreserveSig] int CheckHWAccelSupport(LAVHWAcceleration hwAccel);
        [PreserveSig] int SetHWAccel(LAVHWAcceleration hwAccel);
        [PreserveSig] LAVHWAcceleration GetHWAccel();
        [PreserveSig] int SetHWAccelCodec(LAVVideoHWCodec codec, bool enabled);
        /// <summary>
        /// Takes LAVVideoHWCodec, whose explicit values are passed, not the positional
        /// LAVVideoCodec.
        /// </summary>
        [PreserveSig] bool GetHWAccelCodec(LAVVideoHWCodec codec);
        [PreserveSig] int SetHWAccelDeintMode(LAVHWDeinterlaceMode mode);
        [PreserveSig] LAVHWDeinterlaceMode GetHWAccelDeintMode();
        [PreserveSig] int SetHWAccelDeintOutput(LAVDeinterlaceOutput output);
        [PreserveSig] LAVDeinterlaceOutput GetHWAccelDeintOutput();
        [PreserveSig] int SetHWAccelDeintHQ(bool hq);
        [PreserveSig] bool GetHWAccelDeintHQ();
        [PreserveSig] int SetSWDeintMode(LAVSWDeinterlaceMode mode);
        [PreserveSig] LAVSWDeinterlaceMode GetSWDeintMode();
        [PreserveSig] int SetSWDeintOutput(LAVDeinterlaceOutput output);
        [PreserveSig] LAVDeinterlaceOutput GetSWDeintOutput();
        [PreserveSig] int SetDeintTreatAsProgressive(bool enabled);
        [PreserveSig] bool GetDeintTreatAsProgressive();
        [PreserveSig] int SetDitherMode(LAVDitherMode mode);
        [PreserveSig] LAVDitherMode GetDitherMode();
        [PreserveSig] int SetUseMSWMV9Decoder(bool enabled);
        [PreserveSig] bool GetUseMSWMV9Decoder();
    }

    /// <summary>
    /// The video decoder's status. The name it gives out stays owned by the filter.
    /// </summary>
    [ComImport]
    [Guid("1CC2385F-36FA-41B1-9942-5024CE0235DC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILAVVideoStatus {
        /// <summary>
        /// Returns the name pointer directly instead of an HRESULT; it is a wide string, read with
        /// Marshal.PtrToStringUni and not freed.
        /// </summary>
        [PreserveSig] IntPtr GetActiveDecoderName();
    }
}

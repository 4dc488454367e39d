/*
 * Wraps a codec's COM configuration interface so callers can read, set and probe codec properties
 * through typed methods. Each public property method picks a GUID from CodecAPIs and hands it to a
 * protected helper chosen by the VARIANT type the property uses: Boolean, UInt32, Byte or String.
 * The helper calls the COM method, treats only an HRESULT of 0 as success, checks the boxed type
 * and casts the result. All calls share the single `_interface` reference. After Dispose clears
 * it, every helper returns false or its default without touching COM.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

using Alvotor.DirectX.DirectShowLib;

namespace Alvotor.DirectX.Filters.Microsoft
{
    /// <summary>
    /// One instance wraps one codec interface. Failed reads never throw from the helpers: they give
    /// false, -1 or the caller's default, and the public methods convert these into enum values or
    /// bool results.
    /// </summary>
    public class CodecAPI : IDisposable
    {
        #region Public Structures

        /// <summary>
        /// Each member is a single bit from 0x1 to 0x20000, so values combine with OR. For example,
        /// FRONT_LEFT | FRONT_RIGHT is 0x3.
        /// </summary>
        [Flags]
        public enum AudioChannelConfig
        {
            FRONT_LEFT              = 0x00000001,
            FRONT_RIGHT             = 0x00000002,
            FRONT_CENTER            = 0x00000004,
            LOW_FREQUENCY           = 0x00000008,
            BACK_LEFT               = 0x00000010,
            BACK_RIGHT              = 0x00000020,
            FRONT_LEFT_OF_CENTER    = 0x00000040,
            FRONT_RIGHT_OF_CENTER   = 0x00000080,
            BACK_CENTER             = 0x00000100,
            SIDE_LEFT               = 0x00000200,
            SIDE_RIGHT              = 0x00000400,
            TOP_CENTER              = 0x00000800,
            TOP_FRONT_LEFT          = 0x00001000,
            TOP_FRONT_CENTER        = 0x00002000,
            TOP_FRONT_RIGHT         = 0x00004000,
            TOP_BACK_LEFT           = 0x00008000,
            TOP_BACK_CENTER         = 0x00010000,
            TOP_BACK_RIGHT          = 0x00020000
        }

        /// <summary>
        /// Each member other than Unknown maps to one GUID constant in the Get, GetDefault and Set
        /// methods below. Unknown is what a read returns when the string matches no constant, and
        /// Set refuses it.
        /// </summary>
        public enum AudioCommonOutputFormat
        {
            Unknown                     = 0,
            PCM_Stereo_MatrixEncoded    = 1,
            PCM                         = 2,
            SPDIF_PCM                   = 3,
            SPDIF_Bitstream             = 4,
            PCM_Headphones              = 5,
            PCM_Stereo_Auto             = 6
        }

        /// <summary>
        /// Read as a UInt32 and cast directly, so the numbers must match the values the codec
        /// reports.
        /// </summary>
        public enum AudioSurroundMode
        {
            NotIndicated    = 0,
            No              = 1,
            Yes             = 2
        }

        /// <summary>
        /// Selects which codec's GUID a per-codec method uses. The error-concealment methods also
        /// take this type but only handle MPEG2 and H264, so VC1 falls to their default arm.
        /// </summary>
        public enum VideoAcceleration
        {
            MPEG2   = 0,
            H264    = 1,
            VC1     = 2
        }

        /// <summary>
        /// Cast directly from the UInt32 the codec reports. Zero is also the value the getter's
        /// catch returns.
        /// </summary>
        public enum VideoCodecType
        {
            NotPlaying  = 0,
            MPEG2       = 1,
            H264        = 2
        }

        public enum VideoDXVABusEncryption
        {
            None    = 0,
            Private = 1,
            AES     = 2
        }

        /// <summary>
        /// Cast directly from a UInt32 read. NotPlaying (0) is also the getter's fallback when an
        /// exception is thrown.
        /// </summary>
        public enum VideoDXVAMode
        {
            NotPlaying  = 0,
            SW          = 1,
            MC          = 2,
            IDCT        = 3,
            VLD         = 4
        }

        /// <summary>
        /// MPEG2 and H264 share the numbers 0 and 1, so a cast value compares equal to both names.
        /// Callers must read it together with the codec they asked for. Unknown (-1) matches the
        /// byte helper's failure default.
        /// </summary>
        public enum VideoErrorConcealment
        {
            Unknown         = -1,
            MPEG2_Off       = 0,
            MPEG2_On        = 1,
            H264_Drop       = 0,
            H264_Basic      = 1,
            H264_Advanced   = 2,
            H264_DXVASetBlack
                            = 3
        }

        /// <summary>
        /// Unknown (-1) equals the UInt32 helper's failure value, so a failed read casts to
        /// Unknown. The integer Set overload uses Compliant (0) and Fastest (32) as its inclusive
        /// bounds.
        /// </summary>
        public enum VideoFastDecodeMode
        {
            Unknown     = -1,
            Compliant   = 0,
            OptimalLF   = 1,
            DisableLF   = 2,
            Fastest     = 32
        }

        public enum VideoInputScanType
        {
            Unknown                         = 0,
            Progressive                     = 1,
            Interlaced_UpperFieldFirst      = 2,
            Interlaced_LowerFieldFirst      = 3
        }

        /// <summary>
        /// Unknown (-1) coincides with the value Get_IntegerUI32 returns on a failed read, so a
        /// failed read casts straight to Unknown.
        /// </summary>
        public enum VideoSoftwareDeinterlaceMode
        {
            Unknown     = -1,
            None        = 0,
            Progressive = 1,
            BOB         = 2,
            SmartBOB    = 3
        }

        /// <summary>
        /// The integer Set overload accepts 0 to 100 inclusive, with BatteryLife and VideoQuality
        /// as the bounds. Values between the three named points are passed through unchanged.
        /// </summary>
        public enum VideoSWPowerLevel
        {
            BatteryLife     = 0,
            Balanced        = 50,
            VideoQuality    = 100
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Stores the interface as given. A null argument throws so that the null checks later only
        /// ever mean the object was disposed.
        /// </summary>
        public CodecAPI(ICodecAPI filterInterface)
        {
            if (filterInterface == null) { throw new ArgumentNullException("filterInterface"); }

            _interface = filterInterface;
        }

        /// <summary>
        /// Accepts a filter and obtains the codec interface from it. A filter without that
        /// interface throws instead of producing an unusable wrapper.
        /// </summary>
        public CodecAPI(IBaseFilter filterInterface)
        {
            if (filterInterface == null) { throw new ArgumentNullException("filterInterface"); }

            // On a COM object, the `as` cast asks the object for ICodecAPI through QueryInterface
            // and gives null if it refuses.
            _interface = filterInterface as ICodecAPI;
            if (_interface == null) { throw new ArgumentException("Could not find interface on filter"); }
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Only drops the reference. It makes no COM release call. Afterwards every method behaves
        /// as if the property were unsupported.
        /// </summary>
        public void Dispose()
        {
            if (_interface != null)
            {
                _interface = null;
            }
        }

        #endregion

        #region General Public Methods

        /// <summary>
        /// True only for an HRESULT of exactly 0. A success code such as 1 (S_FALSE) and any
        /// failure code both give false.
        /// </summary>
        public bool IsSupported(Guid apiGuid)
        {
            if (_interface == null) { return false; }

            return (_interface.IsSupported(apiGuid) == 0);
        }

        /// <summary>
        /// Uses the same rule as IsSupported: only a return of 0 counts as modifiable.
        /// </summary>
        public bool IsModifiable(Guid apiGuid)
        {
            if (_interface == null) { return false; }

            return (_interface.IsModifiable(apiGuid) == 0);
        }

        #endregion

        #region General Protected Methods

        /// <summary>
        /// Reads a VT_BOOL property, which COM interop boxes as System.Boolean. A failing HRESULT
        /// or any other boxed type gives false, so false also stands for a failed read.
        /// </summary>
        protected bool Get_BooleanBool(Guid apiGuid)
        {
            if (_interface == null) { return false; }

            System.Object obj;

            // The HRESULT test runs first. Thanks to short-circuiting, the type check only runs on
            // success. If a successful call leaves obj null, GetType throws to the caller.
            if (_interface.GetValue(apiGuid, out obj) == 0 &&
                obj.GetType().Name.Equals("Boolean") == true)
            {
                return (bool)obj;
            }

            return false;
        }

        /// <summary>
        /// Same as Get_BooleanBool but reads the codec's default value instead of the current one.
        /// </summary>
        protected bool Get_BooleanBool_Default(Guid apiGuid)
        {
            if (_interface == null) { return false; }

            System.Object obj;

            if (_interface.GetDefaultValue(apiGuid, out obj) == 0 &&
                obj.GetType().Name.Equals("Boolean") == true)
            {
                return (bool)obj;
            }

            return false;
        }

        /// <summary>
        /// A boxed bool marshals as VT_BOOL. The result is true only when SetValue returns 0.
        /// </summary>
        protected bool Set_BooleanBool(Guid apiGuid, bool value)
        {
            if (_interface == null) { return false; }

            System.Object obj = value;

            return (_interface.SetValue(apiGuid, ref obj) == 0);
        }

        /// <summary>
        /// Reads a flag stored as a UInt32 (VT_UI4). Only the value 1 counts as true, so 0, 2 or a
        /// failed read all give false.
        /// </summary>
        protected bool Get_BooleanUI32(Guid apiGuid)
        {
            if (_interface == null) { return false; }

            System.Object obj;

            if (_interface.GetValue(apiGuid, out obj) == 0 &&
                obj.GetType().Name.Equals("UInt32") == true)
            {
                return ((UInt32)obj == 1);
            }

            return false;
        }

        protected bool Get_BooleanUI32_Default(Guid apiGuid)
        {
            if (_interface == null) { return false; }

            System.Object obj;

            if (_interface.GetDefaultValue(apiGuid, out obj) == 0 &&
                obj.GetType().Name.Equals("UInt32") == true)
            {
                return ((UInt32)obj == 1);
            }

            return false;
        }

        /// <summary>
        /// Writes the flag as UInt32 1 or 0, so the value marshals as VT_UI4 rather than VT_BOOL,
        /// matching Get_BooleanUI32.
        /// </summary>
        protected bool Set_BooleanUI32(Guid apiGuid, bool value)
        {
            if (_interface == null) { return false; }

            System.Object obj = null;

            if (value)
            { obj = (UInt32)1; }
            else
            { obj = (UInt32)0; }

            return (_interface.SetValue(apiGuid, ref obj) == 0);
        }

        /// <summary>
        /// Reads a VT_UI1 property, which is boxed as Byte. The result is 0 to 255 on success.
        /// Otherwise it is defaultValue, -1 unless the caller passes another.
        /// </summary>
        protected int Get_IntegerByte(Guid apiGuid, int defaultValue = -1)
        {
            if (_interface == null) { return defaultValue; }

            System.Object obj;

            if (_interface.GetValue(apiGuid, out obj) == 0 &&
                obj.GetType().Name.Equals("Byte") == true)
            {
                // Unboxing must use the exact type byte before widening to int, which is why the
                // type-name check comes first.
                return (byte)obj;
            }

            return defaultValue;
        }

        protected int Get_IntegerByte_Default(Guid apiGuid, int defaultValue = -1)
        {
            if (_interface == null) { return defaultValue; }

            System.Object obj;

            if (_interface.GetDefaultValue(apiGuid, out obj) == 0 &&
                obj.GetType().Name.Equals("Byte") == true)
            {
                return (byte)obj;
            }

            return defaultValue;
        }

        protected bool Set_IntegerByte(Guid apiGuid, int value)
        {
            if (_interface == null) { return false; }

            // The cast to byte keeps only the low 8 bits in the default unchecked context, so 258
            // becomes 2 and -1 becomes 255.
            System.Object obj = (byte)value;

            return (_interface.SetValue(apiGuid, ref obj) == 0);
        }

        /// <summary>
        /// Reads a VT_UI4 property boxed as UInt32 and returns it as int. A failed call or another
        /// boxed type gives defaultValue.
        /// </summary>
        protected int Get_IntegerUI32(Guid apiGuid, int defaultValue = -1)
        {
            if (_interface == null) { return defaultValue; }

            System.Object obj;

            if (_interface.GetValue(apiGuid, out obj) == 0 &&
                obj.GetType().Name.Equals("UInt32") == true)
            {
                // Unboxes as UInt32 first, because unboxing directly to int would throw, and then
                // converts to int.
                return (int)(UInt32)obj;
            }

            return defaultValue;
        }

        protected int Get_IntegerUI32_Default(Guid apiGuid, int defaultValue = -1)
        {
            if (_interface == null) { return defaultValue; }

            System.Object obj;

            if (_interface.GetDefaultValue(apiGuid, out obj) == 0 &&
                obj.GetType().Name.Equals("UInt32") == true)
            {
                return (int)(UInt32)obj;
            }

            return defaultValue;
        }

        protected bool Set_IntegerUI32(Guid apiGuid, int value)
        {
            if (_interface == null) { return false; }

            // Converting to UInt32 makes the value marshal as VT_UI4. A negative int keeps its bit
            // pattern, so -1 is sent as 0xFFFFFFFF.
            System.Object obj = (UInt32)value;

            return (_interface.SetValue(apiGuid, ref obj) == 0);
        }

        /// <summary>
        /// Reads a VT_BSTR property boxed as String. A failed call or a non-string value returns
        /// defaultValue.
        /// </summary>
        protected string Get_StringBSTR(Guid apiGuid, string defaultValue = "")
        {
            if (_interface == null) { return defaultValue; }

            System.Object obj;

            if (_interface.GetValue(apiGuid, out obj) == 0 &&
                obj.GetType().Name.Equals("String") == true)
            {
                return (string)obj;
            }

            return defaultValue;
        }

        protected string Get_StringBSTR_Default(Guid apiGuid, string defaultValue = "")
        {
            if (_interface == null) { return defaultValue; }

            System.Object obj;

            if (_interface.GetDefaultValue(apiGuid, out obj) == 0 &&
                obj.GetType().Name.Equals("String") == true)
            {
                return (string)obj;
            }

            return defaultValue;
        }

        /// <summary>
        /// A boxed string marshals as VT_BSTR. The result reports only whether SetValue returned 0.
        /// </summary>
        protected bool Set_StringBSTR(Guid apiGuid, string value)
        {
            if (_interface == null) { return false; }

            System.Object obj = value;

            return (_interface.SetValue(apiGuid, ref obj) == 0);
        }

        #endregion

        #region Video Acceleration

        /// <summary>
        /// Maps the codec to its acceleration GUID. Any enum value outside the three cases gives
        /// false without calling COM.
        /// </summary>
        public bool Video_Acceleration_IsSupported(VideoAcceleration codec)
        {
            switch (codec)
            {
                case VideoAcceleration.MPEG2:   return IsSupported(CodecAPIs.AVDecVideoAcceleration_MPEG2);
                case VideoAcceleration.H264:    return IsSupported(CodecAPIs.AVDecVideoAcceleration_H264);
                case VideoAcceleration.VC1:     return IsSupported(CodecAPIs.AVDecVideoAcceleration_VC1);
                default:                        return false;
            }
        }

        public bool Video_Acceleration_IsModifiable(VideoAcceleration codec)
        {
            switch (codec)
            {
                case VideoAcceleration.MPEG2:   return IsModifiable(CodecAPIs.AVDecVideoAcceleration_MPEG2);
                case VideoAcceleration.H264:    return IsModifiable(CodecAPIs.AVDecVideoAcceleration_H264);
                case VideoAcceleration.VC1:     return IsModifiable(CodecAPIs.AVDecVideoAcceleration_VC1);
                default:                        return false;
            }
        }

        /// <summary>
        /// Acceleration flags are stored as UInt32, so this is true only when the codec reports
        /// exactly 1.
        /// </summary>
        public bool Video_Acceleration_Get(VideoAcceleration codec)
        {
            switch (codec)
            {
                case VideoAcceleration.MPEG2:   return Get_BooleanUI32(CodecAPIs.AVDecVideoAcceleration_MPEG2);
                case VideoAcceleration.H264:    return Get_BooleanUI32(CodecAPIs.AVDecVideoAcceleration_H264);
                case VideoAcceleration.VC1:     return Get_BooleanUI32(CodecAPIs.AVDecVideoAcceleration_VC1);
                default:                        return false;
            }
        }

        public bool Video_Acceleration_GetDefault(VideoAcceleration codec)
        {
            switch (codec)
            {
                case VideoAcceleration.MPEG2:   return Get_BooleanUI32_Default(CodecAPIs.AVDecVideoAcceleration_MPEG2);
                case VideoAcceleration.H264:    return Get_BooleanUI32_Default(CodecAPIs.AVDecVideoAcceleration_H264);
                case VideoAcceleration.VC1:     return Get_BooleanUI32_Default(CodecAPIs.AVDecVideoAcceleration_VC1);
                default:                        return false;
            }
        }

        /// <summary>
        /// Writes 1 or 0 as UInt32 through Set_BooleanUI32. The result is false for an unlisted
        /// codec or a failing HRESULT.
        /// </summary>
        public bool Video_Acceleration_Set(VideoAcceleration codec, bool value)
        {
            switch (codec)
            {
                case VideoAcceleration.MPEG2:   return Set_BooleanUI32(CodecAPIs.AVDecVideoAcceleration_MPEG2, value);
                case VideoAcceleration.H264:    return Set_BooleanUI32(CodecAPIs.AVDecVideoAcceleration_H264, value);
                case VideoAcceleration.VC1:     return Set_BooleanUI32(CodecAPIs.AVDecVideoAcceleration_VC1, value);
                default:                        return false;
            }
        }

        #endregion

        #region Video Specific

        //
        // Video Drop PIC With Missing Ref
        //
        public bool Video_DropPicWithMissingRef_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDecVideoDropPicWithMissingRef);
        }

        public bool Video_DropPicWithMissingRef_IsModifiable()
        {
            return IsModifiable(CodecAPIs.AVDecVideoDropPicWithMissingRef);
        }

        public bool Video_DropPicWithMissingRef_Get()
        {
            // The try turns any exception from the read, such as a null value after a successful
            // call, into false.
            try
            {
                return Get_BooleanBool(CodecAPIs.AVDecVideoDropPicWithMissingRef);
            }
            catch { return false; }
        }

        public bool Video_DropPicWithMissingRef_GetDefault()
        {
            try
            {
                return Get_BooleanBool_Default(CodecAPIs.AVDecVideoDropPicWithMissingRef);
            }
            catch { return false; }
        }

        public bool Video_DropPicWithMissingRef_Set(bool value)
        {
            return Set_BooleanBool(CodecAPIs.AVDecVideoDropPicWithMissingRef, value);
        }

        //
        // Video Fast Decode Mode
        //
        public bool Video_FastDecodeMode_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDecVideoFastDecodeMode);
        }

        public bool Video_FastDecodeMode_IsModifiable()
        {
            return IsModifiable(CodecAPIs.AVDecVideoFastDecodeMode);
        }

        /// <summary>
        /// A failed read returns -1 from the helper, which casts to Unknown. The catch covers
        /// exceptions thrown during the read.
        /// </summary>
        public VideoFastDecodeMode Video_FastDecodeMode_Get()
        {
            try
            {
                return (VideoFastDecodeMode)Get_IntegerUI32(CodecAPIs.AVDecVideoFastDecodeMode);
            }
            catch { return VideoFastDecodeMode.Unknown; }
        }

        public VideoFastDecodeMode Video_FastDecodeMode_GetDefault()
        {
            try
            {
                return (VideoFastDecodeMode)Get_IntegerUI32_Default(CodecAPIs.AVDecVideoFastDecodeMode);
            }
            catch { return VideoFastDecodeMode.Unknown; }
        }

        /// <summary>
        /// The enum's numeric value is sent as a UInt32. Passing Unknown (-1) is not checked here.
        /// </summary>
        public bool Video_FastDecodeMode_Set(VideoFastDecodeMode mode)
        {
            return Set_IntegerUI32(CodecAPIs.AVDecVideoFastDecodeMode, (int)mode);
        }

        /// <summary>
        /// Rejects values outside 0 to 32 before any COM call. The two checks throw
        /// ArgumentException rather than returning false, and values in between that have no enum
        /// name are sent unchanged.
        /// </summary>
        public bool Video_FastDecodeMode_Set(int mode)
        {
            if (mode < (int)VideoFastDecodeMode.Compliant) { throw new ArgumentException("mode must be Zero (0) or greater"); }
            if (mode > (int)VideoFastDecodeMode.Fastest) { throw new ArgumentException("mode must be 32 or less"); }

            return Set_IntegerUI32(CodecAPIs.AVDecVideoFastDecodeMode, mode);
        }

        //
        // Video Image Size
        //
        public bool Video_ImageSize_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDecVideoImageSize);
        }

        public bool Video_ImageSize_IsModifiable()
        {
            return IsModifiable(CodecAPIs.AVDecVideoImageSize);
        }

        /// <summary>
        /// The codec packs width and height into one UInt32. The outputs are set to 0 first so they
        /// hold a value even when false is returned.
        /// </summary>
        public bool Video_ImageSize_Get(out int width, out int height)
        {
            width = 0;
            height = 0;

            try
            {
                // A failed read gives -1, which is no size. Widening to UInt64 before masking keeps
                // the shift free of sign effects from the int result.
                int value = Get_IntegerUI32(CodecAPIs.AVDecVideoImageSize);
                // Sizes whose packed value reads back as exactly -1 (0xFFFF in both halves) are
                // also treated as no size.
                if (value == -1) { return false; }
                UInt64 packed = (UInt64)value;

                // The high 16 bits become the width. For example, 0x07800438 gives 0x0780, which
                // is 1920.
                width = (int)((packed & 0xFFFF0000) >> 0x10);
                // The low 16 bits become the height. The same example gives 0x0438, which is 1080.
                height = (int)((packed & 0x0000FFFF));

                return true;
            }
            catch { }

            return false;
        }

        //
        // Input Scan Type
        //
        public bool Video_InputScanType_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDecVideoInputScanType);
        }

        public bool Video_InputScanType_IsModifiable()
        {
            return IsModifiable(CodecAPIs.AVDecVideoInputScanType);
        }

        /// <summary>
        /// Returns false and leaves scanType at Unknown when the read gives -1 or throws.
        /// </summary>
        public bool Video_InputScanType_Get(out VideoInputScanType scanType)
        {
            scanType = VideoInputScanType.Unknown;

            try
            {
                int value = Get_IntegerUI32(CodecAPIs.AVDecVideoInputScanType);
                if (value == -1) { return false; }

                // Any other value is cast as it stands. A value above 3 produces an enum value
                // with no named member.
                scanType = (VideoInputScanType)value;

                return true;
            }
            catch { }

            return false;
        }

        //
        // Video Pixel Aspect Ratio
        //
        public bool Video_PixelAspectRatio_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDecVideoPixelAspectRatio);
        }

        public bool Video_PixelAspectRatio_IsModifiable()
        {
            return IsModifiable(CodecAPIs.AVDecVideoPixelAspectRatio);
        }

        /// <summary>
        /// Both outputs start at 0, so a false return leaves 0 and 0.
        /// </summary>
        public bool Video_PixelAspectRatio_Get(out int width, out int height)
        {
            width = 0;
            height = 0;

            try
            {
                // Same packing as the image size: the high 16 bits go to width and the low 16 to
                // height. For example 0x00100009 gives 16 and 9. A failed read gives -1.
                int value = Get_IntegerUI32(CodecAPIs.AVDecVideoPixelAspectRatio);
                if (value == -1) { return false; }
                UInt64 packed = (UInt64)value;

                width = (int)((packed & 0xFFFF0000) >> 0x10);
                height = (int)((packed & 0x0000FFFF));

                return true;
            }
            catch { }

            return false;
        }

        //
        // Software Deinterlace Mode
        //
        public bool Video_SoftwareDeinterlace_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDecVideoSoftwareDeinterlaceMode);
        }

        public bool Video_SoftwareDeinterlace_IsModifiable()
        {
            return IsModifiable(CodecAPIs.AVDecVideoSoftwareDeinterlaceMode);
        }

        /// <summary>
        /// A failed read gives -1, which casts to Unknown. The catch covers exceptions.
        /// </summary>
        public VideoSoftwareDeinterlaceMode Video_SoftwareDeinterlace_Get()
        {
            try
            {
                return (VideoSoftwareDeinterlaceMode)Get_IntegerUI32(CodecAPIs.AVDecVideoSoftwareDeinterlaceMode);
            }
            catch { return VideoSoftwareDeinterlaceMode.Unknown; }
        }

        public VideoSoftwareDeinterlaceMode Video_SoftwareDeinterlace_GetDefault()
        {
            try
            {
                return (VideoSoftwareDeinterlaceMode)Get_IntegerUI32_Default(CodecAPIs.AVDecVideoSoftwareDeinterlaceMode);
            }
            catch { return VideoSoftwareDeinterlaceMode.Unknown; }
        }

        /// <summary>
        /// Sends the enum's number as a UInt32, so Unknown would go out as 0xFFFFFFFF.
        /// </summary>
        public bool Video_SoftwareDeinterlace_Set(VideoSoftwareDeinterlaceMode mode)
        {
            return Set_IntegerUI32(CodecAPIs.AVDecVideoSoftwareDeinterlaceMode, (int)mode);
        }

        //
        // Software Power Level
        //
        public bool Video_SWPowerLevel_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDecVideoSWPowerLevel);
        }

        public bool Video_SWPowerLevel_IsModifiable()
        {
            return IsModifiable(CodecAPIs.AVDecVideoSWPowerLevel);
        }

        /// <summary>
        /// Returns the level as a plain int rather than the enum, because the codec may report
        /// values between the named points. Both a failed read and an exception give -1.
        /// </summary>
        public int Video_SWPowerLevel_Get()
        {
            try
            {
                return Get_IntegerUI32(CodecAPIs.AVDecVideoSWPowerLevel);
            }
            catch { return -1; }
        }

        public int Video_SWPowerLevel_GetDefault()
        {
            try
            {
                return Get_IntegerUI32_Default(CodecAPIs.AVDecVideoSWPowerLevel);
            }
            catch { return -1; }
        }

        public bool Video_SWPowerLevel_Set(VideoSWPowerLevel level)
        {
            return Set_IntegerUI32(CodecAPIs.AVDecVideoSWPowerLevel, (int)level);
        }

        /// <summary>
        /// Accepts 0 to 100 inclusive and throws ArgumentException outside that range. For example,
        /// 75 is sent as it is.
        /// </summary>
        public bool Video_SWPowerLevel_Set(int level)
        {
            if (level < (int)VideoSWPowerLevel.BatteryLife) { throw new ArgumentException("level must be Zero (0) or greater"); }
            if (level > (int)VideoSWPowerLevel.VideoQuality) { throw new ArgumentException("level must be 100 or less"); }

            return Set_IntegerUI32(CodecAPIs.AVDecVideoSWPowerLevel, level);
        }

        //
        // Video Thumbnail Generation Mode
        //
        public bool Video_ThumbnailGenerationMode_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDecVideoThumbnailGenerationMode);
        }

        public bool Video_ThumbnailGenerationMode_IsModifiable()
        {
            return IsModifiable(CodecAPIs.AVDecVideoThumbnailGenerationMode);
        }

        /// <summary>
        /// The thumbnail flag is a VT_BOOL, read through the Boolean helper, unlike the
        /// acceleration flags, which use UInt32.
        /// </summary>
        public bool Video_ThumbnailGenerationMode_Get()
        {
            return Get_BooleanBool(CodecAPIs.AVDecVideoThumbnailGenerationMode);
        }

        public bool Video_ThumbnailGenerationMode_GetDefault()
        {
            return Get_BooleanBool_Default(CodecAPIs.AVDecVideoThumbnailGenerationMode);
        }

        public bool Video_ThumbnailGenerationMode_Set(bool value)
        {
            return Set_BooleanBool(CodecAPIs.AVDecVideoThumbnailGenerationMode, value);
        }

        //
        // Video Concealments
        //
        public bool Video_ErrorConcealment_IsSupported(VideoAcceleration codec)
        {
            // Only MPEG2 and H264 have concealment GUIDs. VC1 and any other value give false.
            switch (codec)
            {
                case VideoAcceleration.MPEG2:   return IsSupported(CodecAPIs.AVDecVideoMPEG2ErrorConcealment);
                case VideoAcceleration.H264:    return IsSupported(CodecAPIs.AVDecVideoH264ErrorConcealment);
                default:                        return false;
            }
        }

        public bool Video_ErrorConcealment_IsModifiable(VideoAcceleration codec)
        {
            switch (codec)
            {
                case VideoAcceleration.MPEG2:   return IsModifiable(CodecAPIs.AVDecVideoMPEG2ErrorConcealment);
                case VideoAcceleration.H264:    return IsModifiable(CodecAPIs.AVDecVideoH264ErrorConcealment);
                default:                        return false;
            }
        }

        /// <summary>
        /// Concealment is a single byte. A failed read gives the helper's -1, which casts to
        /// Unknown, as does VC1 through the default arm.
        /// </summary>
        public VideoErrorConcealment Video_ErrorConcealment_Get(VideoAcceleration codec)
        {
            try
            {
                switch (codec)
                {
                    // Because MPEG2 and H264 names share numbers, a returned 1 equals both
                    // MPEG2_On and H264_Basic.
                    case VideoAcceleration.MPEG2:   return (VideoErrorConcealment)Get_IntegerByte(CodecAPIs.AVDecVideoMPEG2ErrorConcealment);
                    case VideoAcceleration.H264:    return (VideoErrorConcealment)Get_IntegerByte(CodecAPIs.AVDecVideoH264ErrorConcealment);
                    default:                        return VideoErrorConcealment.Unknown;
                }
            }
            catch { return VideoErrorConcealment.Unknown; }
        }

        public VideoErrorConcealment Video_ErrorConcealment_GetDefault(VideoAcceleration codec)
        {
            try
            {
                switch (codec)
                {
                    case VideoAcceleration.MPEG2:   return (VideoErrorConcealment)Get_IntegerByte_Default(CodecAPIs.AVDecVideoMPEG2ErrorConcealment);
                    case VideoAcceleration.H264:    return (VideoErrorConcealment)Get_IntegerByte_Default(CodecAPIs.AVDecVideoH264ErrorConcealment);
                    default:                        return VideoErrorConcealment.Unknown;
                }
            }
            catch { return VideoErrorConcealment.Unknown; }
        }

        /// <summary>
        /// The enum number is truncated to a byte by Set_IntegerByte. For example,
        /// H264_DXVASetBlack sends 3, and Unknown (-1) would send 255.
        /// </summary>
        public bool Video_ErrorConcealment_Set(VideoAcceleration codec, VideoErrorConcealment value)
        {
            switch (codec)
            {
                case VideoAcceleration.MPEG2:   return Set_IntegerByte(CodecAPIs.AVDecVideoMPEG2ErrorConcealment, (int)value);
                case VideoAcceleration.H264:    return Set_IntegerByte(CodecAPIs.AVDecVideoH264ErrorConcealment, (int)value);
                default:                        return false;
            }
        }

        //
        // Video Codec Type
        //
        public bool Video_CodecType_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDecVideoCodecType);
        }

        public bool Video_CodecType_IsModifiable()
        {
            return IsModifiable(CodecAPIs.AVDecVideoCodecType);
        }

        /// <summary>
        /// The catch maps exceptions to NotPlaying. A read that fails without throwing returns -1
        /// cast to this enum.
        /// </summary>
        public VideoCodecType Video_CodecType_Get()
        {
            try
            {
                return (VideoCodecType)Get_IntegerUI32(CodecAPIs.AVDecVideoCodecType);
            }
            catch { return VideoCodecType.NotPlaying; }
        }

        //
        // Video DXVA Mode
        //
        public bool Video_DXVAMode_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDecVideoDXVAMode);
        }

        public bool Video_DXVAMode_IsModifiable()
        {
            return IsModifiable(CodecAPIs.AVDecVideoDXVAMode);
        }

        /// <summary>
        /// Uses the same pattern as the codec type: the raw UInt32 is cast to the mode, and the
        /// catch gives NotPlaying.
        /// </summary>
        public VideoDXVAMode Video_DXVAMode_Get()
        {
            try
            {
                return (VideoDXVAMode)Get_IntegerUI32(CodecAPIs.AVDecVideoDXVAMode);
            }
            catch { return VideoDXVAMode.NotPlaying; }
        }

        //
        // Video DXVA Bus Encryption
        //
        public bool Video_DXVABusEncryption_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDecVideoDXVABusEncryption);
        }

        public bool Video_DXVABusEncryption_IsModifiable()
        {
            return IsModifiable(CodecAPIs.AVDecVideoDXVABusEncryption);
        }

        /// <summary>
        /// The raw UInt32 is cast to the encryption kind. An exception gives None.
        /// </summary>
        public VideoDXVABusEncryption Video_DXVABusEncryption_Get()
        {
            try
            {
                return (VideoDXVABusEncryption)Get_IntegerUI32(CodecAPIs.AVDecVideoDXVABusEncryption);
            }
            catch { return VideoDXVABusEncryption.None; }
        }
        
        #endregion

        #region Audio Specific

        //
        // Audio Channel Count
        //
        public bool Audio_ChannelCount_IsSupported()
        {
            return IsSupported(CodecAPIs.AVAudioChannelCount);
        }

        /// <summary>
        /// A failed read returns -1, while an exception returns 0, so callers can tell the two
        /// apart.
        /// </summary>
        public int Audio_ChannelCount_Get()
        {
            try
            {
                return Get_IntegerUI32(CodecAPIs.AVAudioChannelCount);
            }
            catch { return 0; }
        }

        //
        // Audio Sample Rate
        //
        public bool Audio_SampleRate_IsSupported()
        {
            return IsSupported(CodecAPIs.AVAudioSampleRate);
        }

        /// <summary>
        /// Returns the rate as the codec reports it. A failed read gives -1, and an exception gives
        /// 0.
        /// </summary>
        public int Audio_SampleRate_Get()
        {
            try
            {
                return Get_IntegerUI32(CodecAPIs.AVAudioSampleRate);
            }
            catch { return 0; }
        }

        //
        // Audio Surround Mode
        //
        public bool Audio_SurroundMode_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDDSurroundMode);
        }

        /// <summary>
        /// The catch gives NotIndicated (0). A non-throwing failure casts -1 to this enum.
        /// </summary>
        public AudioSurroundMode Audio_SurroundMode_Get()
        {
            try
            {
                return (AudioSurroundMode)Get_IntegerUI32(CodecAPIs.AVDDSurroundMode);
            }
            catch { return AudioSurroundMode.NotIndicated; }
        }

        //
        // Audio Common Output Format
        //
        public bool Audio_CommonOutputFormat_IsSupported()
        {
            return IsSupported(CodecAPIs.AVDecCommonOutputFormat);
        }

        public bool Audio_CommonOutputFormat_IsModifiable()
        {
            return IsModifiable(CodecAPIs.AVDecCommonOutputFormat);
        }

        /// <summary>
        /// The format is exchanged as a GUID in string form. The helper returns its default string
        /// when the read fails, and parsing then decides the outcome.
        /// </summary>
        public AudioCommonOutputFormat Audio_CommonOutputFormat_Get()
        {
            string guidString = Get_StringBSTR(CodecAPIs.AVDecCommonOutputFormat);
            Guid guid = Guid.Empty;

            try
            {
                // Guid(string) accepts forms with or without braces, so the braced string written
                // by Set parses here. A string that fails to parse leaves guid at Guid.Empty.
                guid = new Guid(guidString);
            }
            catch { }

            // The parsed GUID is compared with each known constant in turn. The first match wins,
            // and no match falls through to Unknown.
            if (guid.Equals(CodecAPIs.AVDecCommonOutputFormat_PCM_Stereo_MatrixEncoded))
            { return AudioCommonOutputFormat.PCM_Stereo_MatrixEncoded; }

            if (guid.Equals(CodecAPIs.AVDecCommonOutputFormat_PCM))
            { return AudioCommonOutputFormat.PCM; }

            if (guid.Equals(CodecAPIs.AVDecCommonOutputFormat_SPDIF_PCM))
            { return AudioCommonOutputFormat.SPDIF_PCM; }

            if (guid.Equals(CodecAPIs.AVDecCommonOutputFormat_SPDIF_Bitstream))
            { return AudioCommonOutputFormat.SPDIF_Bitstream; }

            if (guid.Equals(CodecAPIs.AVDecCommonOutputFormat_PCM_Headphones))
            { return AudioCommonOutputFormat.PCM_Headphones; }

            if (guid.Equals(CodecAPIs.AVDecCommonOutputFormat_PCM_Stereo_Auto))
            { return AudioCommonOutputFormat.PCM_Stereo_Auto; }

            return AudioCommonOutputFormat.Unknown;
        }

        /// <summary>
        /// Works like Audio_CommonOutputFormat_Get but starts from the codec's default value.
        /// </summary>
        public AudioCommonOutputFormat Audio_CommonOutputFormat_GetDefault()
        {
            string guidString = Get_StringBSTR_Default(CodecAPIs.AVDecCommonOutputFormat);
            Guid guid = Guid.Empty;

            try
            {
                guid = new Guid(guidString);
            }
            catch { }

            if (guid.Equals(CodecAPIs.AVDecCommonOutputFormat_PCM_Stereo_MatrixEncoded))
            { return AudioCommonOutputFormat.PCM_Stereo_MatrixEncoded; }

            if (guid.Equals(CodecAPIs.AVDecCommonOutputFormat_PCM))
            { return AudioCommonOutputFormat.PCM; }

            if (guid.Equals(CodecAPIs.AVDecCommonOutputFormat_SPDIF_PCM))
            { return AudioCommonOutputFormat.SPDIF_PCM; }

            if (guid.Equals(CodecAPIs.AVDecCommonOutputFormat_SPDIF_Bitstream))
            { return AudioCommonOutputFormat.SPDIF_Bitstream; }

            if (guid.Equals(CodecAPIs.AVDecCommonOutputFormat_PCM_Headphones))
            { return AudioCommonOutputFormat.PCM_Headphones; }

            if (guid.Equals(CodecAPIs.AVDecCommonOutputFormat_PCM_Stereo_Auto))
            { return AudioCommonOutputFormat.PCM_Stereo_Auto; }

            return AudioCommonOutputFormat.Unknown;
        }

        /// <summary>
        /// Maps the enum to its GUID constant. Unknown and any unlisted value leave guid at
        /// Guid.Empty.
        /// </summary>
        public bool Audio_CommonOutputFormat_Set(AudioCommonOutputFormat format)
        {
            Guid guid = Guid.Empty;

            switch (format)
            {
                case AudioCommonOutputFormat.PCM_Stereo_MatrixEncoded:  guid = CodecAPIs.AVDecCommonOutputFormat_PCM_Stereo_MatrixEncoded;  break;
                case AudioCommonOutputFormat.PCM:                       guid = CodecAPIs.AVDecCommonOutputFormat_PCM;  break;
                case AudioCommonOutputFormat.SPDIF_PCM:                 guid = CodecAPIs.AVDecCommonOutputFormat_SPDIF_PCM;  break;
                case AudioCommonOutputFormat.SPDIF_Bitstream:           guid = CodecAPIs.AVDecCommonOutputFormat_SPDIF_Bitstream;  break;
                case AudioCommonOutputFormat.PCM_Headphones:            guid = CodecAPIs.AVDecCommonOutputFormat_PCM_Headphones;  break;
                case AudioCommonOutputFormat.PCM_Stereo_Auto:           guid = CodecAPIs.AVDecCommonOutputFormat_PCM_Stereo_Auto;  break;
                default:    break;
            }

            // Returns false before any COM call when no format GUID was chosen.
            if (guid.Equals(Guid.Empty))
            {
                return false;
            }

            // Guid.ToString() gives the hyphenated 36-character form, so the codec receives "{"
            // plus that form plus "}".
            return Set_StringBSTR(CodecAPIs.AVDecCommonOutputFormat, "{" + guid.ToString() + "}");
        }

        #endregion

        #region Public Interface Definition

        /// <summary>
        /// Declared with IUnknown layout, so the runtime calls methods by their position in the
        /// vtable. Reordering, adding or removing members would make calls land on the wrong native
        /// method.
        /// </summary>
        [ComImport()]
        [GuidAttribute("901db4c7-31ce-41a2-85dc-8fa0bf41b8da")]
        [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
        [SuppressUnmanagedCodeSecurity()]
        public interface ICodecAPI
        {
            /// <summary>
            /// PreserveSig makes each method return its HRESULT as Int32 instead of throwing. This
            /// is why the helpers compare results with 0.
            /// </summary>
            [PreserveSig]
            Int32 IsSupported([In][MarshalAs(UnmanagedType.LPStruct)] Guid Api);

            [PreserveSig]
            Int32 IsModifiable([In][MarshalAs(UnmanagedType.LPStruct)] Guid Api);

            /// <summary>
            /// The LPStruct marshalling on the Guid passes a pointer to the GUID. This is how every
            /// method here passes its API identifier.
            /// </summary>
            [PreserveSig]
            Int32 GetParameterRange([In][MarshalAs(UnmanagedType.LPStruct)] Guid Api,
                                    [Out] out System.Object ValueMin,
                                    [Out] out System.Object ValueMax,
                                    [Out] out System.Object SteppingDelta);

            [PreserveSig]
            Int32 GetParameterValues([In][MarshalAs(UnmanagedType.LPStruct)] Guid Api,
                                     [Out] out IntPtr ip,
                                     [Out] out Int32 ValuesCount);

            /// <summary>
            /// MarshalAs Struct marshals the out object as a VARIANT. Its VARIANT type decides
            /// whether the boxed value is Boolean, UInt32, Byte or String.
            /// </summary>
            [PreserveSig]
            Int32 GetDefaultValue([In][MarshalAs(UnmanagedType.LPStruct)] Guid Api,
                                  [Out][MarshalAs(UnmanagedType.Struct)] out System.Object Value);

            [PreserveSig]
            Int32 GetValue([In][MarshalAs(UnmanagedType.LPStruct)] Guid Api,
                           [Out][MarshalAs(UnmanagedType.Struct)] out System.Object Value);

            /// <summary>
            /// The ref object is marshalled as a VARIANT built from the boxed value's .NET type.
            /// This is why the Set helpers box exactly bool, UInt32, byte or string.
            /// </summary>
            [PreserveSig]
            Int32 SetValue([In][MarshalAs(UnmanagedType.LPStruct)] Guid Api,
                           [In] ref System.Object Value);

            [PreserveSig]
            Int32 RegisterForEvent([In][MarshalAs(UnmanagedType.LPStruct)] Guid Api,
                                   [In] IntPtr userData);

            [PreserveSig]
            Int32 UnregisterForEvent([In][MarshalAs(UnmanagedType.LPStruct)] Guid Api);

            [PreserveSig]
            Int32 SetAllDefaults();

            [PreserveSig]
            Int32 SetValueWithNotify([In][MarshalAs(UnmanagedType.LPStruct)] Guid Api,
                                     [In] System.Object Value,
                                     [Out] out Guid[] ChangedParam,
                                     [Out] out Int32 ChangedParamCount);

            [PreserveSig]
            Int32 SetAllDefaultsWithNotify([Out] out Guid[] ChangedParam,
                                           [Out] out Int32 ChangedParamCount);

            [PreserveSig]
            Int32 GetAllSettings([In] System.Runtime.InteropServices.ComTypes.IStream pStream);

            [PreserveSig]
            Int32 SetAllSettings([In] System.Runtime.InteropServices.ComTypes.IStream pStream);

            [PreserveSig]
            Int32 SetAllSettingsWithNotify([In] System.Runtime.InteropServices.ComTypes.IStream pStream,
                                           [Out] out Guid[] ChangedParam,
                                           [Out] out Int32 ChangedParamCount);
        }

    #endregion

        /// <summary>
        /// Set once by a constructor and cleared by Dispose. Every helper checks it for null before
        /// any COM call.
        /// </summary>
        private ICodecAPI _interface;
    }
}

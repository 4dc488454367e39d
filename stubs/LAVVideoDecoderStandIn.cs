// Stand-in for the LAV video decoder, a native Windows DirectShow filter (a COM object) that
// cannot run here. It holds the settings it is given; the hardware accelerations present and the
// active decoder's name are told to it by its user.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Alvotor.DirectX.DirectShowLib;

namespace Alvotor.DirectX.Stubs {
    public class LAVVideoDecoderStandIn : IBaseFilter, ILAVVideoSettings, ILAVVideoStatus {
        private HashSet<LAVVideoCodec> _codecs;
        private int _threads;
        private bool _streamAR;
        private HashSet<LAVOutputPixelFormat> _pixelFormats;
        private ConvertYUVtoRGB _rgbOutputRange;
        private LAVDeinterlaceFieldOrder _fieldOrder;
        private bool _deintAggressive;
        private bool _deintForce;
        private LAVHWAcceleration _hwAccel;
        private HashSet<LAVVideoHWCodec> _hwAccelCodecs;
        private LAVHWDeinterlaceMode _hwDeintMode;
        private LAVDeinterlaceOutput _hwDeintOutput;
        private bool _hwDeintHQ;
        private LAVSWDeinterlaceMode _swDeintMode;
        private LAVDeinterlaceOutput _swDeintOutput;
        private bool _treatAsProgressive;
        private LAVDitherMode _ditherMode;
        private bool _useMSWMV9Decoder;
        private IntPtr _activeDecoderName;

        /// <summary>
        /// The hardware accelerations this machine has: none, unless the user adds some.
        /// </summary>
        public HashSet<LAVHWAcceleration> PresentHWAccelerations = new HashSet<LAVHWAcceleration>();

        /// <summary>
        /// Settings always start from the fixed defaults that SetRuntimeConfig writes, unlike LAV,
        /// which starts from the user's saved settings unless runtime config is switched on.
        /// </summary>
        public LAVVideoDecoderStandIn() {
            SetRuntimeConfig(false);
        }

        /// <summary>
        /// The name goes back as a Unicode block this object keeps owning.
        /// </summary>
        public void SetActiveDecoderName(string name) {
            Marshal.FreeCoTaskMem(_activeDecoderName);
            _activeDecoderName = Marshal.StringToCoTaskMemUni(name);
        }

        //
        // ILAVVideoSettings
        public int SetRuntimeConfig(bool runtimeConfig) {
            // The runtimeConfig argument is ignored, and every call restores these defaults. In
            // LAV, switching runtime config on resets to defaults and stops changes being saved,
            // and switching it off reads the saved settings back.
            _codecs = new HashSet<LAVVideoCodec>((LAVVideoCodec[])Enum.GetValues(typeof(LAVVideoCodec)));
            _threads = 0;
            _streamAR = false;
            _pixelFormats = new HashSet<LAVOutputPixelFormat>((LAVOutputPixelFormat[])Enum.GetValues(typeof(LAVOutputPixelFormat)));
            _rgbOutputRange = ConvertYUVtoRGB.Auto;
            _fieldOrder = LAVDeinterlaceFieldOrder.Auto;
            _deintAggressive = _deintForce = false;
            _hwAccel = LAVHWAcceleration.None;
            _hwAccelCodecs = new HashSet<LAVVideoHWCodec>();
            _hwDeintMode = LAVHWDeinterlaceMode.Weave;
            _hwDeintOutput = _swDeintOutput = LAVDeinterlaceOutput.FramePerField;
            _hwDeintHQ = false;
            _swDeintMode = LAVSWDeinterlaceMode.None;
            _treatAsProgressive = false;
            _ditherMode = LAVDitherMode.Ordered;
            _useMSWMV9Decoder = false;
            return HResult.S_OK;
        }

        public bool GetFormatConfiguration(LAVVideoCodec codec) { return _codecs.Contains(codec); }
        public int SetFormatConfiguration(LAVVideoCodec codec, bool enabled) {
            _codecs.Switch(codec, enabled);
            return HResult.S_OK;
        }

        public int SetNumThreads(int threads) { _threads = threads; return HResult.S_OK; }
        public int GetNumThreads() { return _threads; }

        public int SetStreamAR(bool streamAR) { _streamAR = streamAR; return HResult.S_OK; }
        public bool GetStreamAR() { return _streamAR; }

        public bool GetPixelFormat(LAVOutputPixelFormat format) { return _pixelFormats.Contains(format); }
        public int SetPixelFormat(LAVOutputPixelFormat format, bool enabled) {
            _pixelFormats.Switch(format, enabled);
            return HResult.S_OK;
        }

        public int SetRGBOutputRange(ConvertYUVtoRGB range) { _rgbOutputRange = range; return HResult.S_OK; }
        public ConvertYUVtoRGB GetRGBOutputRange() { return _rgbOutputRange; }

        public int SetDeintFieldOrder(LAVDeinterlaceFieldOrder order) { _fieldOrder = order; return HResult.S_OK; }
        public LAVDeinterlaceFieldOrder GetDeintFieldOrder() { return _fieldOrder; }

        public int SetDeintAggressive(bool aggressive) { _deintAggressive = aggressive; return HResult.S_OK; }
        public bool GetDeintAggressive() { return _deintAggressive; }

        public int SetDeintForce(bool force) { _deintForce = force; return HResult.S_OK; }
        public bool GetDeintForce() { return _deintForce; }

        /// <summary>
        /// Unsupported when the acceleration is absent, Supported when present, Active when present
        /// and the one chosen.
        /// </summary>
        public int CheckHWAccelSupport(LAVHWAcceleration hwAccel) {
            if (!PresentHWAccelerations.Contains(hwAccel))
                return (int)LAVHWAccelerationStatus.Unsupported;
            return (int)(hwAccel == _hwAccel ? LAVHWAccelerationStatus.Active : LAVHWAccelerationStatus.Supported);
        }

        public int SetHWAccel(LAVHWAcceleration hwAccel) { _hwAccel = hwAccel; return HResult.S_OK; }
        public LAVHWAcceleration GetHWAccel() { return _hwAccel; }

        public int SetHWAccelCodec(LAVVideoHWCodec codec, bool enabled) {
            _hwAccelCodecs.Switch(codec, enabled);
            return HResult.S_OK;
        }
        public bool GetHWAccelCodec(LAVVideoHWCodec codec) { return _hwAccelCodecs.Contains(codec); }

        public int SetHWAccelDeintMode(LAVHWDeinterlaceMode mode) { _hwDeintMode = mode; return HResult.S_OK; }
        public LAVHWDeinterlaceMode GetHWAccelDeintMode() { return _hwDeintMode; }

        public int SetHWAccelDeintOutput(LAVDeinterlaceOutput output) { _hwDeintOutput = output; return HResult.S_OK; }
        public LAVDeinterlaceOutput GetHWAccelDeintOutput() { return _hwDeintOutput; }

        public int SetHWAccelDeintHQ(bool hq) { _hwDeintHQ = hq; return HResult.S_OK; }
        public bool GetHWAccelDeintHQ() { return _hwDeintHQ; }

        public int SetSWDeintMode(LAVSWDeinterlaceMode mode) { _swDeintMode = mode; return HResult.S_OK; }
        public LAVSWDeinterlaceMode GetSWDeintMode() { return _swDeintMode; }

        public int SetSWDeintOutput(LAVDeinterlaceOutput output) { _swDeintOutput = output; return HResult.S_OK; }
        public LAVDeinterlaceOutput GetSWDeintOutput() { return _swDeintOutput; }

        public int SetDeintTreatAsProgressive(bool enabled) { _treatAsProgressive = enabled; return HResult.S_OK; }
        public bool GetDeintTreatAsProgressive() { return _treatAsProgressive; }

        public int SetDitherMode(LAVDitherMode mode) { _ditherMode = mode; return HResult.S_OK; }
        public LAVDitherMode GetDitherMode() { return _ditherMode; }

        public int SetUseMSWMV9Decoder(bool enabled) { _useMSWMV9Decoder = enabled; return HResult.S_OK; }
        public bool GetUseMSWMV9Decoder() { return _useMSWMV9Decoder; }

        //
        // ILAVVideoStatus
        public IntPtr GetActiveDecoderName() { return _activeDecoderName; }
    }
}

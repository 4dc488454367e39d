/*
 * Exposes a video decoder filter's settings and status interfaces as managed properties and
 * methods. Both classes hold one interface reference, taken directly or cast from a DirectShow
 * IBaseFilter. Each member forwards to it without caching, and after Dispose clears the reference,
 * getters return fixed fallbacks and setters do nothing. Beyond the status class turning the
 * active decoder name pointer into a string, two values are adjusted on the way. The thread count
 * is clamped at zero going in, and the hardware acceleration support code is cast from int to an
 * enum coming out.
 */
using System;
using System.Runtime.InteropServices;

using Alvotor.DirectX.DirectShowLib;

namespace Alvotor.DirectX.Filters.LAV {
    //
    // Native Video Settings
    public class LAVVideoSettings : IDisposable {
        //
        // Members
        private ILAVVideoSettings   _interface;

        //
        // Constructor
        public LAVVideoSettings(ILAVVideoSettings filterInterface) {
            if (filterInterface == null)
                throw new ArgumentNullException("filterInterface");
            _interface = filterInterface;
        }

        public LAVVideoSettings(IBaseFilter filterInterface) {
            if (filterInterface == null)
                throw new ArgumentNullException("filterInterface");
            // The as cast queries the COM object for the video settings interface, and a filter
            // without it is rejected here with an ArgumentException.
            _interface = filterInterface as ILAVVideoSettings;
            if (_interface == null)
                throw new ArgumentException("Could not find interface on filter");
        }

        //
        // Methods
        public void Dispose() {
            // Dispose only clears the managed reference, after which every member returns its
            // fallback.
            if (_interface != null)
                _interface = null;
        }

        public void SetRuntimeConfig(bool value) {
            if (_interface != null) {
                _interface.SetRuntimeConfig(value);
            }
        }

        public bool IsCodecEnabled(LAVVideoCodec format) {
            if (_interface == null)
                return false;
            return _interface.GetFormatConfiguration(format);
        }
        public void SetCodecEnabled(LAVVideoCodec format, bool enabled) {
            if (_interface == null)
                return;
            _interface.SetFormatConfiguration(format, enabled);
        }

        /// <summary>
        /// Returns 0 when no interface is held, the same number a filter could report, so the value
        /// alone does not show which case applies.
        /// </summary>
        public int NumberOfThreads {
            get {
                if (_interface == null) {
                    return 0;
                }
                else {
                    return _interface.GetNumThreads();
                }
            }
            set {
                if (_interface == null)
                    return;
                // Negative counts are raised to 0 before reaching the filter, so -3 is sent as 0.
                // Positive values pass unchanged and are not capped.
                if (value < 0)
                    value = 0;
                _interface.SetNumThreads(value);
            }
        }

        public bool UseStreamAspectRatio {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetStreamAR();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetStreamAR(value);
            }
        }

        public void SetOutputFormat(LAVOutputPixelFormat format, bool enabled) {
            if (_interface == null)
                return;

            _interface.SetPixelFormat(format, enabled);
        }
        public bool GetOutputFormat(LAVOutputPixelFormat format) {
            if (_interface == null)
                return false;

            return _interface.GetPixelFormat(format);
        }

        /// <summary>
        /// The fallback here is Auto. The other enum properties likewise return a named default
        /// after Dispose (Auto, None, Weave, FramePerField or Random) rather than throwing.
        /// </summary>
        public ConvertYUVtoRGB OutputLevel {
            get {
                if (_interface == null) {
                    return ConvertYUVtoRGB.Auto;
                }
                return _interface.GetRGBOutputRange();
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetRGBOutputRange(value);
            }
        }

        public LAVDeinterlaceFieldOrder DeinterlaceFieldOrder {
            get {
                if (_interface == null) {
                    return LAVDeinterlaceFieldOrder.Auto;
                }
                return _interface.GetDeintFieldOrder();
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetDeintFieldOrder(value);
            }
        }

        public bool AggressiveDeinterlacing {
            get {
                if (_interface == null) {
                    return false;
                }
                return _interface.GetDeintAggressive();
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetDeintAggressive(value);
            }
        }

        public bool ForceDeinterlacing {
            get {
                if (_interface == null) {
                    return false;
                }
                return _interface.GetDeintForce();
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetDeintForce(value);
            }
        }

        public LAVHWAccelerationStatus CanHardwareAccelerate(LAVHWAcceleration mode) {
            if (_interface == null) {
                return LAVHWAccelerationStatus.Unsupported;
            }
            // The native int is cast straight to the enum, so a code the enum does not name comes
            // back as an unnamed LAVHWAccelerationStatus value instead of failing.
            return (LAVHWAccelerationStatus)_interface.CheckHWAccelSupport(mode);
        }

        /// <summary>
        /// Selects one acceleration mode for the whole filter, while IsCodecHWAccelerated and
        /// SetCodecHWAcceleration switch it per codec. These are separate calls, and this class
        /// does not tie them together.
        /// </summary>
        public LAVHWAcceleration HardwareAcceleration {
            get {
                if (_interface == null) {
                    return LAVHWAcceleration.None;
                }
                return _interface.GetHWAccel();
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetHWAccel(value);
            }
        }

        public bool IsCodecHWAccelerated(LAVVideoHWCodec codec) {
            if (_interface == null)
                return false;
            return _interface.GetHWAccelCodec(codec);
        }
        public void SetCodecHWAcceleration(LAVVideoHWCodec codec, bool enabled) {
            if (_interface == null)
                return;
            _interface.SetHWAccelCodec(codec, enabled);
        }

        //
        // Hardware Deinterlace
        public LAVHWDeinterlaceMode HardwareDeinterlaceMode {
            // Hardware and software deinterlacing each have their own mode and output properties
            // here. Field order, aggressive, force and treat-as-progressive are single properties
            // not split by path.
            get {
                if (_interface == null) {
                    return LAVHWDeinterlaceMode.Weave;
                }
                else {
                    return _interface.GetHWAccelDeintMode();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetHWAccelDeintMode(value);
            }
        }
        public LAVDeinterlaceOutput HardwareDeinterlaceOutput {
            get {
                if (_interface == null) {
                    return LAVDeinterlaceOutput.FramePerField;
                }
                else {
                    return _interface.GetHWAccelDeintOutput();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetHWAccelDeintOutput(value);
            }
        }
        public bool HardwareDeinterlaceHighQuality {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetHWAccelDeintHQ();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetHWAccelDeintHQ(value);
            }
        }

        //
        // Software Deinterlace
        public LAVSWDeinterlaceMode SoftwareDeinterlaceMode {
            get {
                if (_interface == null) {
                    return LAVSWDeinterlaceMode.None;
                }
                else {
                    return _interface.GetSWDeintMode();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetSWDeintMode(value);
            }
        }
        public LAVDeinterlaceOutput SoftwareDeinterlaceOutput {
            get {
                if (_interface == null) {
                    return LAVDeinterlaceOutput.FramePerField;
                }
                else {
                    return _interface.GetSWDeintOutput();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetSWDeintOutput(value);
            }
        }
        public bool DeinterlaceTreatAsProgressive {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetDeintTreatAsProgressive();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetDeintTreatAsProgressive(value);
            }
        }

        //
        // Dithering
        public LAVDitherMode OutputDitheringMode {
            get {
                if (_interface == null) {
                    return LAVDitherMode.Random;
                }
                else {
                    return _interface.GetDitherMode();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetDitherMode(value);
            }
        }

        //
        // Misc.
        public bool UseMSWMV9Decoder {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetUseMSWMV9Decoder();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetUseMSWMV9Decoder(value);
            }
        }
    }

    //
    // Video Status
    public class LAVVideoStatus : IDisposable {
        //
        // Members
        private ILAVVideoStatus   _interface;

        //
        // Constructor
        public LAVVideoStatus(ILAVVideoStatus filterInterface) {
            if (filterInterface == null)
                throw new ArgumentNullException("filterInterface");
            _interface = filterInterface;
        }

        public LAVVideoStatus(IBaseFilter filterInterface) {
            if (filterInterface == null)
                throw new ArgumentNullException("filterInterface");
            _interface = filterInterface as ILAVVideoStatus;
            if (_interface == null)
                throw new ArgumentException("Could not find interface on filter");
        }

        //
        // Methods
        public void Dispose() {
            if (_interface != null)
                _interface = null;
        }

        public string GetActiveDecoderName() {
            if (_interface == null)
                return null;
            // The returned pointer is read as UTF-16. A zero pointer gives null, the same result
            // as having no interface.
            return Marshal.PtrToStringUni(_interface.GetActiveDecoderName());
        }
    }
}

// Stand-in for a native Windows decoder filter reached through ICodecAPI (a COM object) that
// cannot run here. Its user gives it each property's value, default and whether it is modifiable.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;

using Alvotor.DirectX.DirectShowLib;
using Alvotor.DirectX.Filters.Microsoft;

namespace Alvotor.DirectX.Stubs {
    public class CodecAPIFilterStandIn : IBaseFilter, CodecAPI.ICodecAPI {
        private class Property {
            public object Value;
            public object DefaultValue;
            public bool Modifiable;
        }

        private Dictionary<Guid, Property> _properties = new Dictionary<Guid, Property>();

        /// <summary>
        /// Values are boxed as the filter holds them: UInt32, Byte, Boolean or String.
        /// </summary>
        public void Add(Guid api, object value, object defaultValue, bool modifiable) {
            _properties[api] = new Property { Value = value, DefaultValue = defaultValue, Modifiable = modifiable };
        }

        public int IsSupported(Guid Api) {
            return _properties.ContainsKey(Api) ? HResult.S_OK : HResult.E_NOTIMPL;
        }

        public int IsModifiable(Guid Api) {
            Property property;
            if (!_properties.TryGetValue(Api, out property))
                return HResult.E_NOTIMPL;
            return property.Modifiable ? HResult.S_OK : HResult.S_FALSE;
        }

        public int GetDefaultValue(Guid Api, out object Value) { return Get(Api, true, out Value); }
        public int GetValue(Guid Api, out object Value) { return Get(Api, false, out Value); }

        private int Get(Guid api, bool defaultValue, out object value) {
            Property property;
            value = null;
            if (!_properties.TryGetValue(api, out property))
                return HResult.E_NOTIMPL;
            value = defaultValue ? property.DefaultValue : property.Value;
            return HResult.S_OK;
        }

        public int SetValue(Guid Api, ref object Value) {
            Property property;
            if (!_properties.TryGetValue(Api, out property))
                return HResult.E_NOTIMPL;
            if (!property.Modifiable)
                return HResult.E_FAIL;
            property.Value = Value;
            return HResult.S_OK;
        }

        //
        // Not called by the wrapper.
        public int GetParameterRange(Guid Api, out object ValueMin, out object ValueMax, out object SteppingDelta) {
            ValueMin = ValueMax = SteppingDelta = null;
            return HResult.E_NOTIMPL;
        }

        public int GetParameterValues(Guid Api, out IntPtr ip, out int ValuesCount) {
            ip = IntPtr.Zero;
            ValuesCount = 0;
            return HResult.E_NOTIMPL;
        }

        public int RegisterForEvent(Guid Api, IntPtr userData) { return HResult.E_NOTIMPL; }
        public int UnregisterForEvent(Guid Api) { return HResult.E_NOTIMPL; }
        /// <summary>
        /// ICodecAPI defines SetAllDefaults as resetting every property to its default. Here it
        /// returns E_NOTIMPL and leaves each stored value as it is, even though each Property holds
        /// a DefaultValue.
        /// </summary>
        public int SetAllDefaults() { return HResult.E_NOTIMPL; }

        public int SetValueWithNotify(Guid Api, object Value, out Guid[] ChangedParam, out int ChangedParamCount) {
            ChangedParam = null;
            ChangedParamCount = 0;
            return HResult.E_NOTIMPL;
        }

        public int SetAllDefaultsWithNotify(out Guid[] ChangedParam, out int ChangedParamCount) {
            ChangedParam = null;
            ChangedParamCount = 0;
            return HResult.E_NOTIMPL;
        }

        public int GetAllSettings(IStream pStream) { return HResult.E_NOTIMPL; }
        public int SetAllSettings(IStream pStream) { return HResult.E_NOTIMPL; }

        public int SetAllSettingsWithNotify(IStream pStream, out Guid[] ChangedParam, out int ChangedParamCount) {
            ChangedParam = null;
            ChangedParamCount = 0;
            return HResult.E_NOTIMPL;
        }
    }
}

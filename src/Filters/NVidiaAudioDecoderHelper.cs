/*
 * Reads and writes an audio decoder's S/PDIF pass-through setting, stored as DWORD values under
 * one HKEY_LOCAL_MACHINE key. The getter reports pass-through only when the device value reads as
 * 2 and the pass-through value as 1. The setter writes four values so that a later read gives back
 * what was set.
 */
using System;
using Microsoft.Win32;

namespace Alvotor.DirectX.Filters {
    public static class NVidiaAudioDecoderHelper {
        public static string REGISTRY_KEY = "Software\\NVIDIA Corporation\\Filters\\Audio\\";
        public static string DEVICE_KEY = "ConnectedDevicePropControl";
        public static string PASSTHRU_KEY = "EnableSPDIFPassThru";
        public static string SPDIF_CONTROL_KEY = "SpdifPropControl";
        public static string AC3_MODE_KEY = "AC3OutputMode";

        public static bool PassThru {
            get {
                RegistryKey key = Registry.LocalMachine;
                try {
                    key = key.OpenSubKey(REGISTRY_KEY);
                    if (key == null) {
                        return false;
                    }
                    object keyValue = key.GetValue(DEVICE_KEY);
                    if (keyValue == null) {
                        return false;
                    }
                    // Values are compared through ToString, so a DWORD 2 matches "2". A missing
                    // key or value reads as false instead of throwing.
                    if (keyValue.ToString().Equals("2", StringComparison.OrdinalIgnoreCase)) {
                        keyValue = key.GetValue(PASSTHRU_KEY);
                        if (keyValue == null) {
                            return false;
                        }
                        if (keyValue.ToString().Equals("1", StringComparison.OrdinalIgnoreCase)) {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                finally {
                    // key now refers to the opened subkey, which is closed here. When OpenSubKey
                    // returned null, there is nothing to close.
                    if (key != null)
                        key.Close();
                }
            }
            set {
                RegistryKey key = Registry.LocalMachine;
                try {
                    // Opening for writing needs write access to HKEY_LOCAL_MACHINE. A missing key
                    // throws here, unlike the getter, which reports false.
                    key = key.OpenSubKey(REGISTRY_KEY, true);
                    if (key == null) {
                        throw new Exception("Unable to open NVidia registry key");
                    }
                    // Setting true writes device 2 and pass-through 1, which the getter reads back
                    // as true. Setting false writes 0 and 0, so the device test fails first. AC3
                    // mode 2 and S/PDIF control 1 are written the same in both branches.
                    if (value) {
                        key.SetValue(AC3_MODE_KEY, 2, RegistryValueKind.DWord);
                        key.SetValue(DEVICE_KEY, 2, RegistryValueKind.DWord);
                        key.SetValue(PASSTHRU_KEY, 1, RegistryValueKind.DWord);
                        key.SetValue(SPDIF_CONTROL_KEY, 1, RegistryValueKind.DWord);
                    }
                    else {
                        key.SetValue(AC3_MODE_KEY, 2, RegistryValueKind.DWord);
                        key.SetValue(DEVICE_KEY, 0, RegistryValueKind.DWord);
                        key.SetValue(PASSTHRU_KEY, 0, RegistryValueKind.DWord);
                        key.SetValue(SPDIF_CONTROL_KEY, 1, RegistryValueKind.DWord);
                    }
                }
                finally {
                    if (key != null)
                        key.Close();
                }
            }
        }
    }
}

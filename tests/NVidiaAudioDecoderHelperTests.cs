/*
 * Tests NVidiaAudioDecoderHelper.PassThru against a real key under LocalMachine. The constructor
 * creates the key before each test, and xUnit calls Dispose after each test to delete it.
 * Switching PassThru writes four values, which are checked in both states. A missing key makes the
 * getter return false and the setter throw. Values stored as strings are parsed by the getter.
 */
using System;
using Microsoft.Win32;
using Xunit;

using Alvotor.DirectX.Filters;

namespace Alvotor.DirectX.Tests {
    /// <summary>
    /// Runs on Mono's real registry. Each test starts with the key in place, as the driver's
    /// installer leaves it, and the key is deleted afterwards.
    /// </summary>
    public class NVidiaAudioDecoderHelperTests : IDisposable {
        public NVidiaAudioDecoderHelperTests() {
            // CreateSubKey returns an open handle. Close releases the handle, and the key itself
            // stays in place.
            Registry.LocalMachine.CreateSubKey(NVidiaAudioDecoderHelper.REGISTRY_KEY).Close();
        }

        public void Dispose() {
            // With false, a missing key raises no error. This matters because the missing-key test
            // has already deleted the key before xUnit calls Dispose.
            Registry.LocalMachine.DeleteSubKeyTree(NVidiaAudioDecoderHelper.REGISTRY_KEY, false);
        }

        private static object Read(string name) {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(NVidiaAudioDecoderHelper.REGISTRY_KEY)) {
                // GetValue returns null when the value is absent.
                return key.GetValue(name);
            }
        }

        /// <summary>
        /// Both values are stored as strings, so the getter must accept their string form.
        /// </summary>
        private static void Write(string device, string passThru) {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(NVidiaAudioDecoderHelper.REGISTRY_KEY, true)) {
                key.SetValue(NVidiaAudioDecoderHelper.DEVICE_KEY, device);
                key.SetValue(NVidiaAudioDecoderHelper.PASSTHRU_KEY, passThru);
            }
        }

        [Fact]
        public void PassThru_SwitchedOnAndOff_WritesTheFourValues() {
            NVidiaAudioDecoderHelper.PassThru = true;
            Assert.True(NVidiaAudioDecoderHelper.PassThru);
            // Switching on gives 2, 2, 1, 1. Switching off below sets ConnectedDevicePropControl
            // and EnableSPDIFPassThru to 0 and leaves the other two values unchanged. The values
            // are compared as boxed ints.
            Assert.Equal(new object[] { 2, 2, 1, 1 }, new[] { Read("AC3OutputMode"), Read("ConnectedDevicePropControl"), Read("EnableSPDIFPassThru"), Read("SpdifPropControl") });

            NVidiaAudioDecoderHelper.PassThru = false;
            Assert.False(NVidiaAudioDecoderHelper.PassThru);
            Assert.Equal(new object[] { 2, 0, 0, 1 }, new[] { Read("AC3OutputMode"), Read("ConnectedDevicePropControl"), Read("EnableSPDIFPassThru"), Read("SpdifPropControl") });
        }

        [Fact]
        public void PassThru_MissingKey_ReadsFalseAndSetterThrows() {
            // Deletes the key early. The second Dispose that xUnit makes afterwards does no harm.
            Dispose();
            Assert.False(NVidiaAudioDecoderHelper.PassThru);
            // xUnit's Assert.Throws needs exactly the Exception type; a subclass would fail the
            // test.
            Assert.Throws<Exception>(() => NVidiaAudioDecoderHelper.PassThru = true);
        }

        [Fact]
        public void PassThru_ReadsStoredValuesByTheirStringForm() {
            Write("2", "0");
            // A PASSTHRU_KEY value of "0" reads false, and "1" reads true on the next call.
            Assert.False(NVidiaAudioDecoderHelper.PassThru);
            Write("2", "1");
            Assert.True(NVidiaAudioDecoderHelper.PassThru);
        }
    }
}

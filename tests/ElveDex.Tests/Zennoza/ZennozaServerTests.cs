/*
 * Checks that library status codes become CameraException messages, and that a second environment
 * fails with an ownership message while the first is alive.
 */
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.ZENNOZA.Com;
using Xunit;

namespace ElveDex.Tests.Zennoza
{
    public class ZennozaServerTests
    {
        [Theory]
        [InlineData(RzCameraError.NoDevice, "No device is connected.")]
        [InlineData((RzCameraError) 14, "Unknown error.")]
        public void LibraryStatusBecomesACameraExceptionWithItsText(RzCameraError code, string message)
        {
            CameraException exception = new RzCameraException(code);

            Assert.Equal(message, exception.Message);
            // ErrorCode keeps the original value, even an unnamed one.
            Assert.Equal(code, ((RzCameraException) exception).ErrorCode);
        }

        [Fact]
        public void EnvironmentReportsAMissingLibraryAndASecondOwner()
        {
            // No RZCamAPIu.dll here: the server answers Initialize with false and the reason,
            // which the driver turns into its CameraException.
            var owner = new RzCameraEnvironment();
            Assert.False(owner.Initialize());
            Assert.NotEmpty(owner.InitializationError);
            Assert.DoesNotContain("owned by another process", owner.InitializationError);

            // This is created while the first is still alive, so it expects the ownership message
            // rather than the missing-library one.
            var second = new RzCameraEnvironment();
            Assert.False(second.Initialize());
            Assert.Equal("The ZENNOZA is owned by another process.", second.InitializationError);
            // Keeps the first environment reachable until here, so the garbage collector cannot
            // reclaim it before the second check.
            System.GC.KeepAlive(owner);
        }
    }
}

/*
 * Checks GetFormatName for each extension: "mp4" gives "HD Video", while "AVI" gives null.
 */
using ElveDex.VideoRecording;
using Xunit;

namespace ElveDex.Tests.VideoRecording
{
    public class VideoContainerInfoProviderTests
    {
        private readonly VideoContainerInfoProvider provider = new VideoContainerInfoProvider();

        [Theory]
        [InlineData( "mp4", "HD Video" )]
        [InlineData( "AVI", null )]
        public void GetFormatName_names_the_first_listing( string extension, string name )
        {
            Assert.Equal( name, provider.GetFormatName( extension ) );
        }
    }
}

using ElveDex.VideoRecording;
using Xunit;

namespace ElveDex.Tests.VideoRecording
{
    public class VideoContainerInfoProviderTests
    {
        private readonly VideoContainerInfoProvider provider = new VideoContainerInfoProvider();

        [Fact]
        public void Trial_writes_list_only_what_can_be_written()
        {
            Assert.Equal( new[] { VideoCodec.Raw }, provider.GetFormatCodecs( "avi" ) );
            Assert.Empty( provider.GetFormatCodecs( "mp4" ) );
            Assert.Equal( new[] { "avi" }, provider.GetAvailableFormats( VideoCodec.Raw ) );
            Assert.True( provider.ValidateCombination( VideoCodec.Raw, "avi" ) );
            Assert.False( provider.ValidateCombination( VideoCodec.Mpeg4, "avi" ) );
        }

        [Fact]
        public void Every_file_type_has_codecs()
        {
            foreach ( var fileType in provider.GetAvailableFileTypes() ) {
                Assert.NotEmpty( provider.GetAvailableCodecs( fileType ) );
            }
        }

        [Theory]
        [InlineData( "avi", "Audio Video Interleave" )]
        [InlineData( "mp4", "HD Video" )]
        [InlineData( "AVI", null )]
        public void GetFormatName_names_the_first_listing( string extension, string name )
        {
            Assert.Equal( name, provider.GetFormatName( extension ) );
        }
    }
}

/*
 * Checks DiskChecker's free-space test against a real temporary folder. The input is a 2 MB tree
 * and the output path does not exist yet, and the margins are set just either side of the free
 * space reported for that path.
 */
using System.IO;
using Welbetor.LS.CVPP.CVPPUtil;
using Xunit;

namespace CVPostProcessor.Tests
{
	public class DiskCheckerTests
	{
		[Fact]
		public void IsWriteDataComparesMarginPlusInputWithFreeSpace()
		{
			var input = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(input, "sub"));
			File.WriteAllBytes(Path.Combine(input, "sub", "image.tif"), new byte[2 * 1048576]);
			var output = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "not", "yet");
			try
			{
				var free = DiskChecker.GetDiskSpaceMByte(output);
				// A margin of free minus 1000 plus the 2 MB input stays under the free space, so
				// the data fits. A margin of free minus 1 plus 2 MB goes over it, and so does the
				// two-argument form with a margin of free plus 1.
				var fits = DiskChecker.IsWriteData(input, output, free - 1000);
				Assert.True(fits.Result);
				Assert.Equal(2.0, fits.InputDataMB);
				Assert.False(DiskChecker.IsWriteData(input, output, free - 1).Result);
				Assert.False(DiskChecker.IsWriteData(output, free + 1).Result);
				// A missing input folder is not measured as empty: asking for the size of the
				// output path, which was never created, throws.
				Assert.Throws<DirectoryNotFoundException>(() => DiskChecker.IsWriteData(output, output, 0));
			}
			finally
			{
				Directory.Delete(input, true);
			}
		}
	}
}

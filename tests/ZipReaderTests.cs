/*
 * Tests the project's forward-only zip reader against archives built in memory with
 * System.IO.Compression. Entries should come back in order with their names and text, and an entry
 * left unread should be skipped by the next GetNextEntry call. Input that is not a local file
 * header, or an entry that uses a data descriptor, should yield null.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

// The master and operation data archives are read with the project's own zip reader.
public class ZipReaderTests
{
	static byte[] MakeZip(CompressionLevel level, params string[] nameAndText)
	{
		var ms = new MemoryStream();
		// leaveOpen is true so ms stays usable. Disposing the archive writes the central
		// directory, so ToArray must come after this block.
		using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
		{
			for (int i = 0; i < nameAndText.Length; i += 2)
			{
				// UTF8Encoding(false) writes no byte order mark, so the decoded text equals the
				// input exactly.
				using (var w = new StreamWriter(zip.CreateEntry(nameAndText[i], level).Open(), new UTF8Encoding(false)))
				{
					w.Write(nameAndText[i + 1]);
				}
			}
		}
		return ms.ToArray();
	}

	static string ReadEntry(Zip.ZipInputStream s)
	{
		// A 7-byte buffer makes each entry arrive over many small Read calls. The loop ends when
		// Read returns 0.
		var buffer = new byte[7];
		var ms = new MemoryStream();
		int len;
		while ((len = s.Read(buffer, 0, buffer.Length)) > 0)
		{
			ms.Write(buffer, 0, len);
		}
		return Encoding.UTF8.GetString(ms.ToArray());
	}

	[Theory]
	[InlineData(CompressionLevel.Optimal)]
	[InlineData(CompressionLevel.NoCompression)]
	// Sets the deflate-level flag bits, as common archivers do.
	[InlineData(CompressionLevel.Fastest)]
	public void ReadsEveryEntryInOrderThenStops(CompressionLevel level)
	{
		string players = "id,name\n1,\"Smith, J\"\n" + new string('x', 3000);
		var data = MakeZip(level, "Players.csv", players, "GameConstants.csv", "key,intValue\nMAX,5\n");
		using (var s = new Zip.ZipInputStream(new MemoryStream(data)))
		{
			Assert.Equal("Players.csv", s.GetNextEntry().FileName);
			Assert.Equal(players, ReadEntry(s));
			Assert.Equal("GameConstants.csv", s.GetNextEntry().FileName);
			Assert.Equal("key,intValue\nMAX,5\n", ReadEntry(s));
			Assert.Null(s.GetNextEntry());
		}
	}

	[Fact]
	public void SkipsAnUnreadEntry()
	{
		var data = MakeZip(CompressionLevel.Optimal, "a.csv", new string('a', 5000), "b.csv", "b");
		using (var s = new Zip.ZipInputStream(new MemoryStream(data)))
		{
			s.GetNextEntry();
			Assert.Equal("b.csv", s.GetNextEntry().FileName);
			Assert.Equal("b", ReadEntry(s));
		}
	}

	[Fact]
	public void RejectsWhatIsNotALocalFileHeader()
	{
		using (var s = new Zip.ZipInputStream(new MemoryStream(Encoding.ASCII.GetBytes("not a zip archive"))))
		{
			Assert.Null(s.GetNextEntry());
		}
	}

	[Fact]
	public void RejectsAnEntryWithADataDescriptor()
	{
		var data = MakeZip(CompressionLevel.Optimal, "a.csv", "x");
		// Offset 6 follows the 4-byte signature and 2-byte version field of the first local
		// header.
		data[6] = 0x08; // general purpose flag: sizes follow in a data descriptor
		using (var s = new Zip.ZipInputStream(new MemoryStream(data)))
		{
			Assert.Null(s.GetNextEntry());
		}
	}
}

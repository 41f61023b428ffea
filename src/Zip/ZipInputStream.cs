/*
 * Reads ZIP entries one after another from a seekable stream by parsing each local file header.
 * GetNextEntry checks the header, records the entry's sizes, remembers where the next header
 * starts, and wraps the source in a DeflateStream for deflated entries. Read then returns the
 * current entry's bytes until its uncompressed size is used up, and 0 after that. Callers
 * alternate GetNextEntry and Read until GetNextEntry returns null, which it does at the first
 * header that fails a check.
 */
using System;
using System.IO;
using System.Text;

using U = UnityEngine;

using Ionic.Zlib;

namespace Zip
{
	public class ZipEntry
	{
		public ZipEntry()
		{
			
		}
		
		public string FileName { get; set; }
	}

	public class ZipInputStream : Stream
	{
		public ZipInputStream(Stream stream)
		{
			inputStream = stream;
			// The first header is expected at the stream's current position.
			nextPosition = inputStream.Position;
		}

		~ZipInputStream()
		{
			if (extractStream != null)
			{
				extractStream.Close();
			}
			if (fileStream != null)
			{
				fileStream.Close ();
			}
		}

		public ZipEntry GetNextEntry()
		{
			// Any decompressor for the previous entry is closed first; it was opened with
			// leaveOpen, so the source stays usable.
			if (extractStream != null)
			{
				extractStream.Close();
			}
			extractStream = null;
			
			compressedSize = 0;
			uncompressedSize = 0;
			
			// Seeking to the recorded position skips whatever the caller left unread and any bytes
			// a DeflateStream may have read ahead, so the source must support Seek.
			inputStream.Seek(nextPosition, SeekOrigin.Begin);

			byte[] bLocalFileHeaderSignature = new byte[4];
			inputStream.Read(bLocalFileHeaderSignature, 0, 4);
			// A record that does not start with the local file header signature, such as the
			// central directory after the last entry, ends the walk with null.
			if ((bLocalFileHeaderSignature[0] != 0x50) ||
			    (bLocalFileHeaderSignature[1] != 0x4b) ||
			    (bLocalFileHeaderSignature[2] != 0x03) ||
			    (bLocalFileHeaderSignature[3] != 0x04))
			{
				
				U.Debug.Log("<color=red>ZipEntry: " +
				            bLocalFileHeaderSignature[0] + "," +
				            bLocalFileHeaderSignature[1] + "," +
				            bLocalFileHeaderSignature[2] + "," +
				            bLocalFileHeaderSignature[3] + "</color>");

				return null;
			}

			byte[] bVersionNeededToExtract = new byte[2];
			inputStream.Read(bVersionNeededToExtract, 0, 2);
			if (((bVersionNeededToExtract[0] != 0x14) && (bVersionNeededToExtract[0] != 0x0a)) ||
			    (bVersionNeededToExtract[1] != 0x00))
			{
				
				U.Debug.Log("<color=red>ZipEntry: ver = " +
				            bVersionNeededToExtract[0] + "," +
				            bVersionNeededToExtract[1] + "</color>");

				return null;
			}
			
			byte[] bGeneralPurposeBitFlag = new byte[2];
			inputStream.Read(bGeneralPurposeBitFlag, 0, 2);
			// Only the compression-level and UTF-8 name flags may be set. With the data-descriptor bit set, the sizes in this header would
			// not be filled in, and encrypted entries cannot be inflated here.
			if (((bGeneralPurposeBitFlag[0] & ~0x06) != 0x00) ||
			    ((bGeneralPurposeBitFlag[1] & ~0x08) != 0x00))
			{
				
				U.Debug.Log("<color=red>ZipEntry: bits = " +
				            bGeneralPurposeBitFlag[0] + "," +
				            bGeneralPurposeBitFlag[1] + "</color>");

				return null;
			}
			
			byte[] bCompressionMethod = new byte[2];
			inputStream.Read(bCompressionMethod, 0, 2);
			// Only method 8, read through DeflateStream, and method 0, read raw, pass this check.
			if (((bCompressionMethod[0] != 0x08) && (bCompressionMethod[0] != 0x00)) ||
			    (bCompressionMethod[1] != 0x00))
			{
				
				U.Debug.Log("<color=red>ZipEntry: method = " +
				            bCompressionMethod[0] + "," +
				            bCompressionMethod[1] + "</color>");

				return null;
			}
			
			byte[] bFileLastModificationTime = new byte[2];
			inputStream.Read(bFileLastModificationTime, 0, 2);
			
			byte[] bFileLastModificationDate = new byte[2];
			inputStream.Read(bFileLastModificationDate, 0, 2);
			
			byte[] bCRC32 = new byte[4];
			inputStream.Read(bCRC32, 0, 4);
			
			byte[] bCompressedSize = new byte[4];
			inputStream.Read(bCompressedSize, 0, 4);
			// The size is read as a little-endian 32-bit value, so bytes 10 00 00 00 give 16. A
			// top byte of 0x80 or more makes the int negative, and Read then returns 0.
			compressedSize = (bCompressedSize[3] << 24) + (bCompressedSize[2] << 16) + (bCompressedSize[1] << 8) + (bCompressedSize[0]);
			
			byte[] bUncompressedSize = new byte[4];
			inputStream.Read(bUncompressedSize, 0, 4);
			uncompressedSize = (bUncompressedSize[3] << 24) + (bUncompressedSize[2] << 16) + (bUncompressedSize[1] << 8) + (bUncompressedSize[0]);
			
			byte[] bFileNameLength = new byte[2];
			inputStream.Read(bFileNameLength, 0, 2);
			
			byte[] bExtraFieldLength = new byte[2];
			inputStream.Read(bExtraFieldLength, 0, 2);
			
			// Both lengths are little-endian 16-bit values; the name and the extra field follow in
			// that order, and both are read fully before the data begins.
			int fileNameLength = (bFileNameLength[1] << 8) + bFileNameLength[0];
			byte[] bFileName = new byte[fileNameLength];
			inputStream.Read(bFileName, 0, fileNameLength);
			
			int extraFieldLength = (bExtraFieldLength[1] << 8) + bExtraFieldLength[0];
			byte[] bExtraField = new byte[extraFieldLength];
			inputStream.Read(bExtraField, 0, extraFieldLength);
			
			// The entry's data starts here, so the next header lies compressedSize bytes further
			// on.
			nextPosition = inputStream.Position + compressedSize;
			
			ZipEntry entry = new ZipEntry();
			entry.FileName = Encoding.UTF8.GetString(bFileName);
			
			U.Debug.Log(string.Join("\n",
			                        new string[]
			                        {
				"<color=red>ZipEntry:" + entry.FileName + "</color>",
				"<color=red>Size:" + compressedSize + "</color>",
				"<color=red>Original Size:" + uncompressedSize + "</color>",
			}));
			
			if (bCompressionMethod[0] == 0x08)
			{
				// leaveOpen is true, so closing the decompressor leaves inputStream open for the
				// next header.
				extractStream = new DeflateStream(inputStream, CompressionMode.Decompress, true);
			}
			else
			{
				extractStream = null;
			}
			
			return entry;
		}

		public override bool CanRead
		{
			get
			{
				return ((inputStream != null) && inputStream.CanRead);
			}
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			// uncompressedSize counts the bytes still owed, so Read stops at the entry's end: with
			// 100 left, a request for 4096 reads at most 100.
			if (uncompressedSize > 0)
			{
				int loadCount = count;
				if (loadCount > uncompressedSize)
				{
					loadCount = uncompressedSize;
				}

				int n = 0;
				if (extractStream != null)
				{
					// Either stream may return fewer bytes than asked, and only the count actually
					// returned is subtracted.
					n = extractStream.Read(buffer, offset, loadCount);
				}
				else if (inputStream != null)
				{
					n = inputStream.Read(buffer, offset, loadCount);
				}
				else
				{
					return 0;	
				}
				
				uncompressedSize -= n;
				U.Debug.Log("<color=red>n:" + n + "</color>");
				return n;
			}
			else
			{
				return 0;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return false;
			}
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override void Flush()
		{
			throw new IOException();
		}

		/// <summary>
		/// The stream has no seeking, Length or Position, so consumers must keep reading until Read
		/// returns 0.
		/// </summary>
		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		public override long Length
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public override long Position
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		private Stream inputStream = null;
		private FileStream fileStream = null;
		private DeflateStream extractStream = null;
		private int compressedSize = 0;
		private int uncompressedSize = 0;
		private long nextPosition = 0;
	}

}

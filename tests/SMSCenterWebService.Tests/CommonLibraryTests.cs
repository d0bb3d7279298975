/*
 * Exercises the GARMENIA common library helpers: SMS length counting and splitting, encryption and
 * encoding round trips, data-contract serialization, database value conversion, directory copying
 * and stream reading, random values, shared memory and one-shot event handlers. Each test class
 * stands alone. The static RandomUtils.RandomObject is the one piece of shared state touched, and
 * the one test that swaps it puts the original back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GARMENIA.CommonLibrary.IO;
using GARMENIA.CommonLibrary.Misc;
using Xunit;

namespace SMSCenterWebService.Tests
{
    public class MessageUtilsTests
    {
        [Fact]
        public void GsmMessageCountsDoubleCharsAndSplitsLongTextInto153CharParts()
        {
            // Five characters count as 7 units because each brace is a GSM extension character
            // taking two units: 3 plain letters plus 2 × 2 for the braces.
            Assert.Equal(7, MessageUtils.GetSmsMessageLength("a{b}c"));
            // 161 plain characters are one more than a single 160-unit SMS holds, so the text must
            // be split into concatenated parts.
            string[] parts = MessageUtils.GetSmsMessageParts(new string('x', 161));
            // The first part holds 153 characters and the remaining 161 − 153 = 8 go into a second
            // part.
            Assert.Equal(new[] { 153, 8 }, parts.Select(p => p.Length).ToArray());
            // Joining the parts must give back the input, so no character is lost or repeated at
            // the split point.
            Assert.Equal(new string('x', 161), string.Concat(parts));
        }

        [Fact]
        public void GsmMessageReplacesTurkishLettersAndDropsUnknownChars()
        {
            // Ş and ş must come out as S and s, and the trailing character outside the GSM
            // alphabet must be removed, leaving one short part.
            Assert.Equal(new[] { "Sisli" }, MessageUtils.GetSmsMessageParts("Şişli\u4e2d"));
        }

        [Fact]
        public void UnicodeTurkishAndVodafoneMessagesUseTheirOwnPartSizes()
        {
            // 70 characters that need the Unicode encoding still fit one part; the 71st forces a
            // split into two.
            Assert.Single(MessageUtils.GetUnicodeSmsMessageParts(new string('ж', 70)));
            Assert.Equal(2, MessageUtils.GetUnicodeSmsMessageParts(new string('ж', 71)).Length);
            Assert.Single(MessageUtils.GetTurkceSmsMessageParts(new string('ğ', 10)));
            // The same 161 plain letters that split for GSM also need two parts under the Vodafone
            // counting, and those parts must rejoin to the original text.
            Assert.Equal(2, MessageUtils.GetVodafoneSmsMessagePartCount(new string('a', 161)));
            Assert.Equal(new string('a', 161), string.Concat(MessageUtils.GetVodafoneSmsMessageParts(new string('a', 161))));
        }
    }

    public class CryptographyUtilsTests
    {
        [Fact]
        public void EncryptedTextDecryptsOnlyWithItsSalt()
        {
            string cipher = CryptographyUtils.Encrypt("secret text", "salt-key-1");
            Assert.NotEqual("secret text", cipher);
            Assert.Equal("secret text", CryptographyUtils.Decrypt(cipher, "salt-key-1"));
            string wrong;
            // Decrypting with the wrong salt may throw or may return other text; the catch turns a
            // throw into null, so either outcome passes as long as the secret is not recovered.
            try { wrong = CryptographyUtils.Decrypt(cipher, "other-key"); } catch (Exception) { wrong = null; }
            Assert.NotEqual("secret text", wrong);
        }

        [Fact]
        public void HashCaesarZipAndCompressedIntRoundTrip()
        {
            // The digest is lowercased before comparing, so the test passes whichever hex case
            // MD5Hash returns.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CryptographyUtils.MD5Hash("abc").ToLowerInvariant());
            Assert.Equal("Merhaba 123", CryptographyUtils.DecryptCaesar(CryptographyUtils.EncryptCaesar("Merhaba 123")));
            string text = string.Concat(Enumerable.Repeat("zip me ", 50));
            Assert.Equal(text, CryptographyUtils.Unzip(CryptographyUtils.Zip(text)));
            // 905321234567 has 12 decimal digits, so a packed form shorter than 12 characters
            // shows the number was really compressed.
            string packed = CryptographyUtils.CompressInt(905321234567);
            Assert.True(packed.Length < 12);
            Assert.Equal(905321234567, CryptographyUtils.UncompressInt(packed));
            // Zero is the edge case with no significant digits and must also survive the round
            // trip.
            Assert.Equal(0, CryptographyUtils.UncompressInt(CryptographyUtils.CompressInt(0)));
        }
    }

    public class SerializationUtilsTests
    {
        [DataContract]
        public class Sample
        {
            [DataMember]
            public string Name { get; set; }
        }

        [Fact]
        public void SerializesDataContractsAsJsonAndXml()
        {
            // The whole JSON text is compared exactly, so extra whitespace or members would fail
            // the test.
            Assert.Equal("{\"Name\":\"ali\"}", SerializationUtils.SerializeJson(new Sample { Name = "ali" }, Encoding.UTF8));
            Assert.Contains("<Name>ali</Name>", SerializationUtils.SerializeXml(new Sample { Name = "ali" }, Encoding.UTF8));
        }
    }

    public class VarUtilsTests
    {
        [Fact]
        public void ConvertsValuesForTheDatabase()
        {
            // A null nullable becomes DBNull.Value, the value database parameters use for SQL
            // NULL; the next two lines convert back the other way.
            Assert.Equal(DBNull.Value, VarUtils.NullableToDb<int>(null));
            Assert.Equal(5, VarUtils.DbToNullable<int>(5));
            Assert.Null(VarUtils.DbToNullable<int>(DBNull.Value));
            // Each item is wrapped in single quotes with any embedded quote doubled, and the items
            // are joined by a comma and a space.
            Assert.Equal("'a', 'b''c'", VarUtils.ArrayToDb<string>(new[] { "a", "b'c" }));
            // The expected text shows the database date format: year-month-day and a 24-hour time,
            // with no fractional seconds.
            Assert.Equal("2024-01-02 03:04:05", VarUtils.DateTimeToDb(new DateTime(2024, 1, 2, 3, 4, 5)));
            Assert.Null(VarUtils.DateTimeToDb((DateTime?)null));
            Assert.Equal(8, VarUtils.GetSize<long>());
        }
    }

    public class IOUtilsTests
    {
        [Fact]
        public void CopiesDirectoriesRecursivelyAndReadsStreamsFully()
        {
            // A GUID in the folder name keeps repeated or parallel runs from sharing a folder; the
            // target folder sits beside the source.
            string source = Path.Combine(Path.GetTempPath(), "ioutils-" + Guid.NewGuid().ToString("N"));
            string target = source + "-copy";
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "a.txt"), "hello");
            // The only file is inside a subfolder, so it reaches the target only if the copy
            // descends into subdirectories.
            IOUtils.CopyDirectory(source, target, true);
            Assert.Equal("hello", File.ReadAllText(Path.Combine(target, "sub", "a.txt")));

            // The (byte) cast wraps, so the 5000 values cycle through 0–255.
            byte[] data = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            // The second argument of 16 is far below the 5000-byte length, and the result must
            // still equal the whole input.
            Assert.Equal(data, IOUtils.ReadFully(new MemoryStream(data), 16));
        }
    }

    public class RandomUtilsTests
    {
        [Fact]
        public void RandomValuesStayInTheirRangeAndSize()
        {
            var random = new Random(1);
            // With bounds 3 and 7 every value must lie in 3..6, which shows the upper bound is
            // exclusive; seed 1 makes the run repeatable.
            Assert.All(Enumerable.Range(0, 100).Select(i => RandomUtils.RandomNumber(random, 3, 7)), n => Assert.InRange(n, 3, 6));
            Assert.Equal(12, RandomUtils.RandomString(random, 12).Length);
        }

        /// <summary>A generator that notes when two threads use it at the same time.</summary>
        private class OverlapNotingRandom : Random
        {
            /// <summary>
            /// Counts the threads currently inside Next; Interlocked keeps the count exact when
            /// several threads enter at once.
            /// </summary>
            private int users;
            public bool Overlapped;

            public override int Next(int minValue, int maxValue)
            {
                // A count above 1 after this thread's increment means another thread is inside
                // Next at the same moment.
                if (Interlocked.Increment(ref users) > 1)
                    Overlapped = true;
                // The pause widens each call's time inside Next, so overlapping calls are very
                // likely to be caught.
                Thread.Sleep(1);
                Interlocked.Decrement(ref users);
                // The value drawn does not matter to this test, only when the calls happen.
                return minValue;
            }
        }

        [Fact]
        public void SharedRandomIsUsedByOneThreadAtATime()
        {
            var random = new OverlapNotingRandom();
            Random shared = RandomUtils.RandomObject;
            // The static generator is swapped for the overlap detector and restored in finally, so
            // a failure cannot leave the detector in place for other tests.
            RandomUtils.RandomObject = random;
            try
            {
                // Four parallel iterations make 20 calls each through the overload with no Random
                // argument, which draws from RandomObject; the test passes only if those calls
                // never overlap.
                Parallel.For(0, 4, i => { for (int n = 0; n < 20; n++) RandomUtils.RandomNumber(0, 10); });
            }
            finally
            {
                RandomUtils.RandomObject = shared;
            }
            Assert.False(random.Overlapped);
        }
    }

    public class SharedMemoryTests
    {
        public struct Counter
        {
            public int Value;
        }

        [Fact]
        public void OpenedSharedMemoryKeepsTheWrittenValue()
        {
            // A GUID makes the shared memory name unique to this run; both objects below open the
            // same name.
            string name = "sm-test-" + Guid.NewGuid().ToString("N");
            using (var memory = new SharedMemory<Counter>(name))
            using (var second = new SharedMemory<Counter>(name))
            {
                Assert.True(memory.Open());
                // Counter is a struct, so setting Data writes the whole value into the mapping.
                memory.Data = new Counter { Value = 42 };
                Assert.Equal(42, memory.Data.Value);
                // The second object is opened only after the write and must read 42, showing both
                // objects see the same memory.
                Assert.True(second.Open());
                Assert.Equal(42, second.Data.Value);
            }
        }
    }

    public class EventUtilsTests
    {
        public class Source
        {
            public event EventHandler Changed;

            public void Raise()
            {
                // The null-conditional call makes Raise do nothing when no handler is attached.
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        [Fact]
        public void EventOnceCallsTheHandlerOnlyForTheFirstEvent()
        {
            var source = new Source();
            int calls = 0;
            // The event is named by string; after two raises the counter must be 1, so the handler
            // ran for the first event only.
            EventUtils.EventOnce(source, "Changed", (s, e) => calls++);
            source.Raise();
            source.Raise();
            Assert.Equal(1, calls);
        }
    }
}

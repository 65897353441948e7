/*
 * Runs the countdown timer program as a separate mono process, types answers into its standard
 * input and checks what it prints. Start launches the program and writes the first input without
 * closing the stream, so a test can read output while the program still runs. Finish then sends
 * the rest, closes input and requires a clean exit within ten seconds. The sound test points ALSA
 * at a config that records playback to a file, then compares that file's size with the data size
 * in the program's WAV file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace Timer.Tests
{
    public class TimerTests
    {
        // The program's output folder: this one's, with src in place of tests and net48 in place of net10.0.
        private static readonly string Folder = AppContext.BaseDirectory
            .Replace(Path.Combine("tests", "TimerCountdownMelnovan.Tests"), Path.Combine("src", "TimerCountdownMelnovan"))
            .Replace("net10.0", "net48");

        // Starts the timer under mono as a user would, and types the input.
        private static Process Start(string input, string alsaConfig = null)
        {
            var info = new ProcessStartInfo("mono", Path.Combine(Folder, "TimerCountdownMelnovan.exe"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            // Makes the program's console write UTF-8, matching the decoding set above, so the '█'
            // bar characters arrive intact.
            info.Environment["LANG"] = "C.UTF-8";
            if (alsaConfig != null)
                info.Environment["ALSA_CONFIG_PATH"] = alsaConfig;
            var process = Process.Start(info);
            process.StandardInput.Write(input);
            // Flushing delivers the typed answers at once; a test that reads output before Finish
            // would otherwise wait on buffered input.
            process.StandardInput.Flush();
            return process;
        }

        // Types the rest of the input, then returns all output once the program has ended with exit code 0.
        private static string Finish(Process process, string input = "")
        {
            process.StandardInput.Write(input);
            // Closing input gives the program end of input; reading all output before waiting
            // avoids stalling on a full output pipe.
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(10000));
            Assert.Equal(0, process.ExitCode);
            return output;
        }

        [Fact]
        public void CountsDownEachSecondWithTheBarOfThePercentLeft()
        {
            // Input is no sound, 0 minutes, 12 seconds, enter, then e to end; bar width is
            // left*100/12 with integer division, so 12 gives 100 blocks, 6 gives 50 and 1 gives 8.
            var expected = "Press enter to start."
                + string.Concat(Enumerable.Range(1, 12).Reverse().Select(left => $"{left} seconds left.\n{new string('█', left * 100 / 12)}\n"))
                + "Time is up!";

            Assert.Contains(expected, Finish(Start("no\n0\n12\n\ne\n")));
        }

        [Fact]
        public void MinutesCountAsSixtySeconds()
        {
            // One minute and five seconds must show up as 65 seconds.
            var process = Start("n\n1\n5\n\n");
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("seconds left."))
            {
            }
            // Killing after the first count line keeps the test from waiting out the whole minute.
            process.Kill();

            Assert.EndsWith("Press enter to start.65 seconds left.", line);
        }

        [Fact]
        public void RejectsWrongInputWithItsMessageAndAsksAgain()
        {
            const string minutes = "Enter the amount of minutes that you want to countdown from. ";
            const string seconds = "Enter the amount of secondes that you want to countdown from. ";

            // Each rejected answer is followed by one empty line before the prompt repeats: maybe,
            // then empty, abc and -1 for minutes, then empty, abc, -1 and 61 for seconds, ending
            // with 0 minutes and 0 seconds.
            var output = Finish(Start("maybe\n\nno\n\n\nabc\n\n-1\n\n0\n\n\nabc\n\n-1\n\n61\n\n0\n\ne\n"));

            Assert.Contains("You didn't enter 'yes' or 'no'\nDo you want to use sound?", output);
            Assert.Contains("You have to enter something, 0 or more minutes.\n" + minutes, output);
            Assert.Contains(minutes + "You didn't enter only numbers!\n" + minutes, output);
            Assert.Contains("You can not enter less then 0 minutes!\n" + minutes, output);
            Assert.Contains("You have to enter something, 0 or more secondes.\n" + seconds, output);
            Assert.Contains(seconds + "You didn't enter only numbers!\n" + seconds, output);
            Assert.Contains("You can not enter less then 0 secondes!\n" + seconds, output);
            Assert.Contains("You can not enter more than 60 seconds, enter minutes instead! ( 1 minute = 60 seconds)\n" + seconds, output);
            Assert.Contains("Time is up!", output);
        }

        [Theory]
        [InlineData("e", false)]
        [InlineData("E", false)]
        [InlineData("x", true)]
        public void RestartsOnROrRAndEndsOnTheNextAnswer(string last, bool complains)
        {
            // Three zero-second countdowns: the first two end with r and R, which restart, and the
            // third ends with the answer under test.
            var output = Finish(Start("no\n0\n0\n\nr\n0\n0\n\nR\n0\n0\n\n" + last + "\n"));

            // Splitting on the phrase gives one more piece than its occurrences, so this requires
            // exactly three.
            Assert.Equal(3, output.Split("Time is up!").Length - 1);
            Assert.Equal(complains, output.Contains("You didn't enter r or e"));
        }

        [Theory]
        [InlineData("yes", true)]
        [InlineData("no", false)]
        public void PlaysTimerSoundOnlyWhenSoundWasChosen(string sound, bool plays)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var played = Path.Combine(folder, "played.raw");
            var config = Path.Combine(folder, "asound.conf");
            // The default device becomes a file plugin over a null device, so played samples land
            // in played.raw with no sound card.
            File.WriteAllText(config, $"pcm.!default {{ type file; slave.pcm \"null\"; file \"{played}\"; format \"raw\" }}\npcm.null {{ type null }}\n");
            // The data chunk's size, in the canonical 44 byte header: frames x sample width x channels.
            var dataBytes = BitConverter.ToInt32(File.ReadAllBytes(Path.Combine(Folder, "TimerSound.wav")), 40);

            // -1 means the file was never created, so nothing was played.
            long Played() => File.Exists(played) ? new FileInfo(played).Length : -1;

            var process = Start(sound + "\n0\n0\n\n", config);
            var waited = Stopwatch.StartNew();
            // Polls up to five seconds for all sample bytes; without sound this always waits the
            // full five seconds.
            while (Played() != dataBytes && waited.ElapsedMilliseconds < 5000)
                Thread.Sleep(100);
            Finish(process, "e\n");

            Assert.Equal(plays ? dataBytes : -1, Played());
            Directory.Delete(folder, true);
        }
    }
}

/*
 * Runs a console countdown timer that asks once whether to play a sound, then reads minutes and
 * seconds, counts the total down one second at a time with a shrinking bar, optionally plays a WAV
 * file, and offers to restart or exit. The local function TimerFunctie captures Main's locals, so
 * the sound answer given at start holds for every restart. Invalid minutes restart the function by
 * calling itself, while invalid seconds only repeat the seconds prompt.
 */
using System;

namespace Timer
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            Console.WriteLine("SOLLETROTimer, Made by melnovan, (c) 2018 melnovan all rights reserved");
            Console.WriteLine("");
            Console.WriteLine("");

            string AantalMinutenString;

            int AantalMinuten;
            string AantalSecondenString;

            int TotaalSeconden;

            int AantalProcentInt;

            string Muziek;

            // Repeats until the lowercased answer is one of yes, y, no or n, so "YES" or "N" are
            // accepted too; after an invalid answer the extra ReadLine waits for Enter before the
            // screen is cleared and the question is asked again.
            while (true)
            {
                Console.WriteLine("Do you want to use sound? Enter yes or no.");
                Console.WriteLine("");
                Muziek = Console.ReadLine();



                Muziek = Muziek.ToLower();

                if (Muziek == "yes" || Muziek == "y" || Muziek == "no" || Muziek == "n")
                    break;
                else
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("You didn't enter 'yes' or 'no'");
                    Console.ReadLine();
                    Console.ResetColor();
                    Console.Clear();
                }
            }



            Console.WriteLine("");
            Console.WriteLine("");

            TimerFunctie();

            
            // Minutes are read here and seconds in the loop below; both are combined into
            // TotaalSeconden, which every later percentage is measured against.
            void TimerFunctie()
            {
                Console.Write("Enter the amount of minutes that you want to countdown from. ");

                AantalMinutenString = Console.ReadLine();

                bool result = Int32.TryParse(AantalMinutenString, out int number);

                // The empty check comes before the TryParse result so that an empty line gets its
                // own message, since an empty string would also fail the parse.
                if (AantalMinutenString == "")
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("You have to enter something, 0 or more minutes.");
                    Console.ReadLine();
                    Console.ResetColor();
                    Console.Clear();
                    // Starting over by recursion and then returning keeps this call from going on
                    // with the rejected minutes.
                    TimerFunctie();
                    return;
                }
                else if (!result)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("You didn't enter only numbers!");
                    Console.ReadLine();
                    Console.ResetColor();
                    Console.Clear();
                    TimerFunctie();
                    return;
                }


                
                AantalMinuten = Convert.ToInt32(AantalMinutenString);

                if(AantalMinuten < 0)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("You can not enter less then 0 minutes!");
                    Console.ReadLine();
                    Console.ResetColor();
                    Console.Clear();
                    TimerFunctie();
                    return;
                }



                int AantalSeconden;

                // Leaves the loop only for a value from 0 to 60 inclusive; any other input clears
                // the screen and asks for seconds again without asking for minutes again.
                while (true)
                {
                    Console.Write("Enter the amount of secondes that you want to countdown from. ");

                    AantalSecondenString = Console.ReadLine();

                    result = Int32.TryParse(AantalSecondenString, out number);

                    if (AantalSecondenString == "")
                    {
                        Console.ForegroundColor = ConsoleColor.Red;
                        Console.WriteLine("You have to enter something, 0 or more secondes.");
                        Console.ReadLine();
                        Console.ResetColor();
                        Console.Clear();
                    }
                    else if (!result)
                    {
                        Console.ForegroundColor = ConsoleColor.Red;
                        Console.WriteLine("You didn't enter only numbers!");
                        Console.ReadLine();
                        Console.ResetColor();
                        Console.Clear();
                    }
                    else
                    {
                        AantalSeconden = Convert.ToInt32(AantalSecondenString);

                        if (AantalSeconden < 0)
                        {
                            Console.ForegroundColor = ConsoleColor.Red;
                            Console.WriteLine("You can not enter less then 0 secondes!");
                            Console.ReadLine();
                            Console.ResetColor();
                            Console.Clear();
                        }
                        else if (AantalSeconden > 60)
                        {
                            Console.ForegroundColor = ConsoleColor.Red;
                            Console.WriteLine("You can not enter more than 60 seconds, enter minutes instead! ( 1 minute = 60 seconds)");
                            Console.ReadLine();
                            Console.ResetColor();
                            Console.Clear();
                        }
                        else
                            break;
                    }
                }

                Console.Write("Press enter to start.");
                Console.ReadLine();

                // For example, 2 minutes and 30 seconds give 30 + 120 = 150 seconds in total.
                TotaalSeconden = AantalSeconden + (AantalMinuten * 60);

                AantalSeconden = TotaalSeconden;

                // Counts down in normal colour while more than 10 seconds remain; each pass waits
                // 1000 ms plus the time to print, so the whole run takes slightly longer than the
                // total.
                while (AantalSeconden > 10)
                {
                    Console.WriteLine("{0} seconds left.", AantalSeconden);

                    // Both operands are int, so the fraction is dropped before the value reaches
                    // the float: with 150 total and 7 left, 700 / 150 gives 4 blocks. At the start
                    // the bar is 100 blocks and it shrinks as seconds pass.
                    float AantalProcent = (AantalSeconden * 100) / TotaalSeconden;

                    AantalProcentInt = Convert.ToInt32(AantalProcent);

                    Console.WriteLine(new string('█', AantalProcentInt));

                    System.Threading.Thread.Sleep(1000);
                    Console.Clear();

                    AantalSeconden--;
                }

                // Shows the last ten seconds in red; a total of 0 skips both loops, so the
                // percentage is never divided by zero.
                while (AantalSeconden > 0)
                {
                    Console.Clear();
                    Console.ForegroundColor = ConsoleColor.Red;

                    float AantalProcent = (AantalSeconden * 100) / TotaalSeconden;

                    AantalProcentInt = Convert.ToInt32(AantalProcent);

                    Console.WriteLine("{0} seconds left.", AantalSeconden);
                    Console.WriteLine(new string('█', AantalProcentInt));

                    System.Threading.Thread.Sleep(1000);
                    Console.ResetColor();
                    Console.Clear();

                    AantalSeconden--;
                }

                // The earlier loop leaves Muziek as yes, y, no or n, so this test is true only for
                // yes or y.
                if (Muziek == "yes" || Muziek == "y" || Muziek != "no" && Muziek != "n")
                {
                    var player = new System.Media.SoundPlayer();


                    // Looks for TimerSound.wav in the application's base directory;
                    // SoundPlayer.Play starts playback and returns, so "Time is up!" is printed
                    // while the sound is still playing.
                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + @"\TimerSound.wav";

                    player.Play();
                }


                Console.WriteLine("Time is up!");
                Console.WriteLine("");
                Console.Write("If you want to ");


                Console.ForegroundColor = ConsoleColor.Green;
                Console.Write("restart ");
                Console.ResetColor();


                Console.Write("press ");


                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine("r");
                Console.ResetColor();


                Console.Write("If you want to ");


                Console.ForegroundColor = ConsoleColor.Red;
                Console.Write("exit ");
                Console.ResetColor();


                Console.Write("press ");


                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("e");
                Console.ResetColor();
                Console.WriteLine("");

                string Restart;
                Restart = Console.ReadLine();

                // r or R clears the screen and starts a new countdown through a nested call that
                // keeps the earlier sound choice; e or E ends the process; any other input prints
                // a message, after which the function returns and Main finishes.
                if (Restart == "r" || Restart == "R")
                {
                    Console.Clear();
                    TimerFunctie();
                }
                else if (Restart == "e" || Restart == "E")
                    System.Environment.Exit(0);
                else
                    Console.WriteLine("You didn't enter r or e");
            }
        }
    }
}

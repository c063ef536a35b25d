using System;
using System.Linq;
using PrileVik;

namespace TowerWrapperExample
{
    /// <summary>
    /// Checks the token for the app id given as the first argument; given a licence code as the
    /// second, writes it to the token and consumes five minutes.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            var tower = new TowerWrapper(byte.Parse(args[0]));
            tower.TokenInserted += () => Console.WriteLine("TokenInserted");
            tower.TokenRemoved += () => Console.WriteLine("TokenRemoved");
            tower.InitAppCompleted += result => Console.WriteLine($"InitAppCompleted: {Name(result)}");

            Console.WriteLine($"InitApp: {tower.InitApp()}");
            Console.WriteLine($"HasToken: {tower.HasToken}");
            Console.WriteLine($"IsPermanent: {tower.IsPermanent}");
            Console.WriteLine($"NoLicense: {tower.NoLicense}");
            Console.WriteLine($"Expired: {tower.Expired}");
            Console.WriteLine($"IxnevelSn: {tower.IxnevelSn}");
            Console.WriteLine($"Remaining minutes: {tower.GetReminingMins()}");
            Console.WriteLine($"Agent: {tower.GetAgent()}");

            if (args.Length > 1)
            {
                Console.WriteLine($"WritePassword: {Name(tower.WritePassword(args[1]))}");
                tower.ConsumeTime(5);
                Console.WriteLine($"Consumed 5 minutes; remaining minutes: {tower.GetReminingMins()}");
            }
        }

        /// <summary>
        /// The TowerResult field that holds the code, with the code itself.
        /// </summary>
        static string Name(int result)
        {
            var field = typeof(TowerResult).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == result);
            return $"{field?.Name ?? "Unknown"} ({result})";
        }
    }
}

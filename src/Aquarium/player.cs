/*
 * Holds a player's state as public fields with starting values; with no methods, other code reads
 * and changes them directly.
 */
using System.Windows;
using System.Windows.Controls;
namespace Aquarium
{
    public class player
    {
        public int oruzie = 7;
        public int ikra = 100;
        public int gens = 100;
        public double reloaddelay = 1500;
        public double enemyDelay;
        public double reloadkorm;
        public int kormTip=1;
        public bool kormready;
        /// <summary>
        /// Holds three entries, one fewer than updSpeed and updv.
        /// </summary>
        public byte[] updTip = {0,2,2 };
        public byte[] updSpeed = { 0,2,2,2 };
        public byte[] updv={ 0,2,2,2};
        public int speedTip;

    }

}

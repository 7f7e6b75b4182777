/*
 * Holds fixed cost and balance tables as public arrays with no methods, so callers index them
 * directly and must stay within each array's length.
 */
using System.Windows;
using System.Windows.Controls;
namespace Aquarium
{
    class settings
    {
        public int costMalek = 15;
        /// <summary>
        /// Paired by index with costGenG; both hold seven entries.
        /// </summary>
        public int[] costGenI = {50,   100, 90, 200, 100, 500, 1 };
        public int[] costGenG = { 0, 30, 90,  50 , 400, 500, 1 };
        public int[] costUpdTipKormI = {30, 70, 100, 200 };
        public int[] costUpdTipKormG = { 50, 100, 150, 200 };
        public int[] costUpdSpeedKormI = {70, 150, 200, 300 };
        public int[] costUpdSpeedKormG = { 10, 30, 50, 150 };
        public int[] costUpdVI = { 1,2,3,1 };
        public int[] costUpdVG = { 1,2,3,1 };
        public int[] damages = {10, 15,22, 35 };
        /// <summary>
        /// Holds five entries, while damages holds four.
        /// </summary>
        public double[] spedsReload = {2.0,1.5,1.2,1.0, 0.5 };
    }

}

/*
 * Per-level settings kept as parallel arrays of seven entries each, where index i in every array
 * belongs to the same level.
 */
using Microsoft.Xna.Framework;
using Aquarium;
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Windows;
namespace Aquarium{
    class levels{
        /// <summary>
        /// Entries hold tokens separated by '|', some with a letter prefix.
        /// </summary>
        public String[] obj = {"23","i100","51","71","95","75|i100|g20","i150|g150"};
        public int[] enDelayFirst = { 300, 300, 300, 300, 10, 3, 3 };
        public int[] enDelayNext = { 300,300 , 120, 120, 120, 3, 3 };  
        public int[] enTip = {0 , 0 ,1 ,1 ,1 ,3 ,3 };
        public int[] k = { 1, 2, 6, 6, 6, 3, 3 };
        public int[] s = { 1, 2, 6, 6, 6, 3, 3 };
        public int[] v = { 1, 2, 6, 6, 6, 1, 1 };
        public int[] g = { 6, 0, 6, 6, 6, 2, 3 };
        public int[] ResI = { 30, 0, 100, 100, 0, 200, 0 };
        public int[] ResG = { 0, 0, 0, 0, 0, 50, 0 };
        /// <summary>
        /// Empty strings occur here, as at index 3.
        /// </summary>
        public String[] StartFish = { "0", "00000", "0", "", "00000", "0007", "00000" };
        /// <summary>
        /// One message per level; indices 3 and 4 are empty.
        /// </summary>
        public String[] info = { "They feed the fish.\n\n Grow 3 big fish.",
"Grow fish and collect eggs",
"Use the gene menu to create a genetically engineered fish.",
"",
"",
"Collect the eggs and the genes",
"Collect the eggs and the genes. Crabs help to collect faster."
        };
    }
}

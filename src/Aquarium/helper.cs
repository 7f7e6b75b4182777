/*
 * Strict point-in-rectangle test, so points on an edge count as outside; height comes before
 * width.
 */
using Microsoft.Xna.Framework;
using Aquarium;
using Microsoft.Xna.Framework.Graphics;
namespace Aquarium{
    class helper{
        public helper() { }
        public static bool InRect(float rx,float ry,float rh,float rw,float x,float y){
			if (x < rx + rw && x > rx && y < ry + rh && y > ry)
			{return true;} 
            return false;
        }
    }
}

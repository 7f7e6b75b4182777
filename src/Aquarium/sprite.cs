/*
 * Loads a texture as a grid of w-by-h frames and draws one frame by index, counting left to right,
 * then top to bottom.
 */
using Microsoft.Xna.Framework;
using Aquarium;
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Windows;
namespace Aquarium{
    class sprite{
        private Texture2D spr;
        public int columns;
        public int w;
        public int h;
        public int c_sprite;
        public sprite(String res,ContentManager c,int w_,int h_){ 
			spr = c.Load<Texture2D>(res);
			h=h_;
			w=w_;
			columns=spr.Width/w;
            // Last valid frame index: a 256x128 texture with 64x64 frames gives 4*128/64-1 = 7.
            c_sprite=columns * spr.Height / h - 1;
        }
		public void Draw(SpriteBatch s,int x,int y,int index,byte transp){
            // A transp of 0 draws untinted; any other value scales all four channels equally.
            if (transp == 0)
			    s.Draw(spr,new Rectangle(x,y,w,h),new Rectangle(index%columns*w,index/columns*h,w,h),Color.White);
            else
                s.Draw(spr, new Rectangle(x, y, w, h), new Rectangle(index % columns * w, index / columns * h, w, h), new Color(transp,transp,transp,transp));
		}
        public void Draw(SpriteBatch s, int x, int y, int index, Color c)
        {
            s.Draw(spr, new Rectangle(x, y, w, h), new Rectangle(index % columns * w, index / columns * h, w, h),  c);
        }
    }
}

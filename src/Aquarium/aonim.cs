/*
 * Frame counters for sprite animations, advanced by one step per call to go. animation counts step
 * from 0 to mstep-1, repeats rep times and then reports completion, fading transp on the final
 * pass; animation2 swings step up to mstep and back down, forever.
 */
using Microsoft.Xna.Framework;
using Aquarium;
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Windows;
namespace Aquarium{
    class animation{
		public int step=0;
		public int mstep;
		public int tip;
		public int x,y;
        public int rep;
        public byte transp;
		public animation(int replay,int mstep_,int tip_,int x_,int y_){
			mstep=mstep_;
			tip=tip_;
			x=x_;
			y=y_;
			rep=replay;
		}
		/// <summary>
		/// Returns true once the last repetition ends, leaving step at mstep-1.
		/// </summary>
		public bool go(){
            if (rep == 1)
                transp = Convert.ToByte(255-255/mstep*step);
			if(step == mstep-1){
				rep--;
				if(rep>0)
					step=0;
				else
					return true;			
			}
			step++;			
			return false;
		}
	}
    class animation2{
        public int step = 0;
        public int mstep;
        public int tip;
        public bool napr;
        public animation2(int mstep_, int tip_)
        {
            mstep = mstep_;
            tip = tip_;
        }
        public void go()
        {
            if (step == mstep && !napr || step == 0 && napr)
            {
                if (!napr)
                    napr = true;
                else
                {
                    step = 0;
                    napr = false;
                }
            }
            if (napr)
                step--;
            else
                step++;
        }
    }
}

/*
 * Runs a touch-screen game built on XNA's Game class. Fish objects eat korm items that the player
 * drops, grow and produce ikra items. The player taps those items to collect ikra and gens, which
 * buy new fish, gene changes and upgrades until the level's objectives are met. The integer step
 * picks the screen: Update sends each new touch to that screen's handler, and while step is 100 or
 * more it advances the world through UpdateIkra, UpdateKorm and UpdateRiba, spawns enemies and
 * checks isVictory. Draw renders the same step, and DrawInterface adds the top bar and panels.
 * Content loads in two phases guarded by Logo and Start, and Save, Load, Pause and Resume carry
 * level progress and timers across menus and restarts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System.IO.IsolatedStorage;

namespace Aquarium
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Shared loop counter used by many methods. Helpers called inside loops over it (ToEda,
        /// ToEda2, Eda, Eda2, Eda3, MoveKrab, getBigRiba) declare their own counter. LoadLevel and
        /// isVictory reuse this field, so a caller must not keep looping on i after calling them.
        /// </summary>
        int i;
        /// <summary>
        /// Number of levels shown and selectable on the level select screen, out of the 15 button
        /// rectangles laid out in LoadContent2.
        /// </summary>
        int totalLevel = 5;
        /// <summary>
        /// Screen position of the damage text p_dam in the top bar.
        /// </summary>
        Vector2 v_dam=new Vector2(635,-2);
        bool sound = true;
        /// <summary>
        /// Text form of p.oruzie. It is refreshed when damage is bought and when a saved game is
        /// loaded.
        /// </summary>
        string p_dam = "7";
        /// <summary>
        /// 1x10 source region of hp1, stretched to the width of an enemy health bar.
        /// </summary>
        Rectangle hp_rect = new Rectangle(0, 0, 1, 10);
        Rectangle buttonhelp;
        levels lvl = new levels();
        /// <summary>
        /// Two-phase start. Draw sets Logo after it has shown the loading picture, and Update then
        /// runs LoadContent2, which sets Start. Until Start is true, Update and Draw do nothing
        /// else.
        /// </summary>
        private Boolean Logo, Start;
        Texture2D loading;
        Texture2D cont;
        Texture2D acv;
        Texture2D gen_m;
        Texture2D upg_m;
        Texture2D obj_m;
        /// <summary>
        /// Textures for fish drawn without animation, indexed by the fish's img_index.
        /// </summary>
        Texture2D[] img_fish;
        Texture2D[] img_korm;
        Texture2D[] img_ikra;
        Texture2D[] img_buttons;
        Rectangle[] buttonsRight;
        Rectangle[] buttonsGen;
        Rectangle[] buttonsUpdT;
        Rectangle[] buttonsUpdS;
        Rectangle[] buttonsUpdV;
        Rectangle[] buttonsObj;
        Rectangle[] buttonsSelectLevel;
        Rectangle[] buttonsVictory;
        Rectangle buttonCloseUpd;
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Random rand = new Random();
        public List<fish> f = new List<fish>();
        public List<korm> k = new List<korm>();
        public List<ikra> ikr = new List<ikra>();
        string obj = "";
        public player p = new player();
        /// <summary>
        /// Bounds of the play area for taps: y must be above ay and x below ar, which keeps taps on
        /// the right-hand buttons out of it.
        /// </summary>
        int ay = 20;
        int ar = 700;
        settings set = new settings();
        /// <summary>
        /// Short effects such as hit blasts. Each is removed when its go() returns true.
        /// </summary>
        List<animation> anim = new List<animation>();
        /// <summary>
        /// anim2[0] is the single frame counter that Draw uses for every animated fish sprite.
        /// </summary>
        List<animation2> anim2 = new List<animation2>();
        bool StartGame = false;
        Texture2D hp1, hp2;
        Texture2D[] dis;
        SpriteFont[] fonts;
        /// <summary>
        /// Absolute time in seconds of the next objective check.
        /// </summary>
        double delayVictory = 0;
        /// <summary>
        /// Index 0 is shown while korm is ready, index 1 while it reloads; col_reload pairs with
        /// it.
        /// </summary>
        string[] txt_reload = { "Ready", "Reload" };
        Color[] col_reload = { Color.White, Color.Pink };
        /// <summary>
        /// Animated sprites in pairs. ToEda uses the even index when the target is to the right and
        /// the following odd index when it is to the left.
        /// </summary>
        sprite[] spr;
        /// <summary>
        /// Absolute time in ms when the shared fish frame advances next.
        /// </summary>
        public double animDelay = 0;
        /// <summary>
        /// Index of the current level into every lvl table.
        /// </summary>
        int level;
        sprite[] spriteEff;
        /// <summary>
        /// Objective kinds, with their counts at the same index in Obj_int. LoadLevel fills both
        /// lists.
        /// </summary>
        List<char> Obj_str = new List<char>();
        List<int> Obj_int = new List<int>();
        /// <summary>
        /// Current screen: 1 main menu, 2 level select, 3 help, 100 play, 110 Genetics, 120
        /// improvements, 130 task, 150 victory. Values above 99 keep the simulation running.
        /// </summary>
        int step = 0;
        /// <summary>
        /// Tint for panel backgrounds. SetStep makes it transparent and Update fades it in.
        /// </summary>
        Color ColorMenu = new Color();
        Rectangle[] buttonsMenu;
        /// <summary>
        /// Highest completed level index, -1 before any level is done. Level select allows levels
        /// up to openLevel + 1.
        /// </summary>
        int openLevel=-1;
        /// <summary>
        /// Half-transparent grey used to tint locked level buttons.
        /// </summary>
        Color Alpha = new Color(125, 125, 125, 125);


        public Game1()
            : base()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // 333333 ticks of 100 ns is about 33.3 ms, so the fixed-step Update runs about 30
            // times a second. Per-update counts below, such as the fade and hunger, convert to
            // time at that rate.
            TargetElapsedTime = TimeSpan.FromTicks(333333);
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 480;
            graphics.IsFullScreen = true;
        }


        protected override void Initialize()
        {
            base.Initialize();
        }


        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Only the loading picture is loaded here, so Draw can show it on the first frame.
            // LoadContent2 does the heavy loading once Draw has set Logo.
            loading = Content.Load<Texture2D>("Loading");
        }

        /// <summary>
        /// Loads every remaining texture, sprite and font and lays out all touch rectangles. It
        /// then restores saved progress through Load and sets Start, which switches Update and Draw
        /// from the loading screen to the game. Load has to stay last: it can call LoadLevel, which
        /// loads a background through Content and replaces p and the lists.
        /// </summary>
        protected void LoadContent2()
        {
            buttonsVictory = new Rectangle[2];
            buttonsVictory[0] = new Rectangle(50, 300, 250, 100);
            buttonsVictory[1] = new Rectangle(470, 300, 250, 100);
            gen_m = Content.Load<Texture2D>("manu_gen");
            upg_m = Content.Load<Texture2D>("menu_upg");
            obj_m = Content.Load<Texture2D>("menu_obj");
            img_fish = new Texture2D[12];
            cont = Content.Load<Texture2D>("cont");
            img_fish[0] = Content.Load<Texture2D>("fish\\krab");
            img_fish[1] = Content.Load<Texture2D>("fish\\kalmar");
            img_fish[2] = Content.Load<Texture2D>("fish\\konek");
            img_fish[3] = Content.Load<Texture2D>("fish\\konek_");
            img_fish[4] = Content.Load<Texture2D>("fish\\ez");
            img_fish[5] = Content.Load<Texture2D>("fish\\ez_");
            img_fish[6] = Content.Load<Texture2D>("fish\\enemy1");
            img_fish[7] = Content.Load<Texture2D>("fish\\enemy1_");
            img_fish[8] = Content.Load<Texture2D>("fish\\enemy2");
            img_fish[9] = Content.Load<Texture2D>("fish\\enemy2_");
            img_fish[10] = Content.Load<Texture2D>("fish\\enemy3");
            img_fish[11] = Content.Load<Texture2D>("fish\\enemy3_");
            hp1 = Content.Load<Texture2D>("hp1");
            hp2 = Content.Load<Texture2D>("hp2");
            spr = new sprite[14];
            spr[0] = new sprite("fish\\riba11", Content, 50, 38);
            spr[1] = new sprite("fish\\riba12", Content, 50, 38);
            spr[2] = new sprite("fish\\riba21", Content, 70, 53);
            spr[3] = new sprite("fish\\riba22", Content, 70, 53);
            spr[4] = new sprite("fish\\riba31", Content, 100, 75);
            spr[5] = new sprite("fish\\riba32", Content, 100, 75);
            spr[6] = new sprite("fish\\riba41", Content, 60, 30);
            spr[7] = new sprite("fish\\riba42", Content, 60, 30);
            spr[8] = new sprite("fish\\riba51", Content, 100, 50);
            spr[9] = new sprite("fish\\riba52", Content, 100, 50);
            spr[10] = new sprite("fish\\riba61", Content, 130, 65);
            spr[11] = new sprite("fish\\riba62", Content, 130, 65);
            spr[12] = new sprite("fish\\riba71", Content, 180, 78);
            spr[13] = new sprite("fish\\riba72", Content, 180, 78);
            anim2.Add(new animation2(spr[1].c_sprite, 1));
            spriteEff = new sprite[1];
            spriteEff[0] = new sprite("attack2", Content, 128, 128);
            img_korm = new Texture2D[4];
            for (i = 0; i < 4; i++)
                img_korm[i] = Content.Load<Texture2D>("korm\\k" + Convert.ToInt16(i));
            img_ikra = new Texture2D[5];
            for (i = 0; i < 5; i++)
                img_ikra[i] = Content.Load<Texture2D>("ikra\\i" + Convert.ToInt16(i + 1));
            fonts = new SpriteFont[2];
            for (i = 0; i < fonts.Count(); i++)
                fonts[i] = Content.Load<SpriteFont>("Font" + Convert.ToString(i + 1));
            img_buttons = new Texture2D[21];
            for (i = 0; i < img_buttons.Count(); i++)
                img_buttons[i] = Content.Load<Texture2D>("buttons\\b" + Convert.ToInt16(i + 1));
            // Right-hand column: four 100x100 buttons at x 700, with y 25, 135, 245 and 355.
            buttonsRight = new Rectangle[4];
            for (i = 0; i < 4; i++)
                buttonsRight[i] = new Rectangle(700, 25 + i * 110, 100, 100);
            // Six gene buttons of 151x151 in two rows: indices 0–3 at y 100 and 4–5 at y 260.
            // Index 6 starts at x 410 on the second row and is widened to 333 to serve as the
            // close button.
            buttonsGen = new Rectangle[7];
            for (i = 0; i < 4; i++)
                buttonsGen[i] = new Rectangle(50 + i * 180, 100, 151, 151);
            for (i = 0; i < 3; i++)
                buttonsGen[i + 4] = new Rectangle(50 + i * 180, 260, 151, 151);
            buttonsGen[6].Width = 333;
            buttonsUpdT = new Rectangle[3];
            for (i = 0; i < 3; i++)
                buttonsUpdT[i] = new Rectangle(50 + i * 180, 130, 150, 80);
            buttonsUpdS = new Rectangle[4];
            for (i = 0; i < 4; i++)
                buttonsUpdS[i] = new Rectangle(50 + i * 180, 230, 150, 80);
            buttonsUpdV = new Rectangle[4];
            for (i = 0; i < 4; i++)
                buttonsUpdV[i] = new Rectangle(50 + i * 180, 375, 150, 80);
            buttonCloseUpd = new Rectangle(590, 50, 150, 160);
            buttonsObj = new Rectangle[2];
            buttonsObj[0] = new Rectangle(340, 350, 190, 100);
            buttonsObj[1] = new Rectangle(560, 350, 190, 100);
            dis = new Texture2D[4];
            dis[0] = Content.Load<Texture2D>("menu");
            dis[1] = Content.Load<Texture2D>("menu1");
            dis[2] = Content.Load<Texture2D>("victory");
            dis[3] = Content.Load<Texture2D>("menuHelp");
            // Level buttons fill a 5-column grid: index i sits at column i % 5 and row i / 5, so i
            // = 7 lands at x 360, y 177.
            buttonsSelectLevel = new Rectangle[15];
            for (i = 0; i < 15; i++)
                buttonsSelectLevel[i] = new Rectangle(i % 5 * 145 + 70, 77 + i / 5 * 100, 70, 70);
            // spedsReload holds seconds, while the reload delay is kept in milliseconds to compare
            // with TotalMilliseconds. LoadLevel builds a new player, so this value only lasts
            // until a level starts.
            p.reloaddelay = set.spedsReload[0] * 1000;
            buttonsMenu = new Rectangle[5];
            buttonsMenu[0] = new Rectangle(180, 80, 440, 100);
            buttonsMenu[1] = new Rectangle(180, 190, 440, 100);
            buttonsMenu[2] = new Rectangle(180, 350, 440, 100);
            // Return button of the help screen.
            buttonhelp = new Rectangle(400, 350, 440, 100);
            // Button 3 opens help. Button 4 falls to the default case in Update and does nothing.
            buttonsMenu[3] = new Rectangle(0, 270, 180, 180);
            buttonsMenu[4] = new Rectangle(620, 270, 180, 180);
            
            step = 1;//main menu
            Load();
            Start = true;
        }


        protected override void UnloadContent()
        {
        }


        /// <summary>
        /// Reacts to the Back button, then handles each touch pressed this frame according to step,
        /// then advances the world when step is 100 or above. Before Start is set it only calls
        /// LoadContent2, and only after Draw has set Logo.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            if (Start==true)
            {
                // Back from any screen but the main menu returns to the menu. From gameplay
                // screens (step above 99), Pause first turns the timers into remaining times so
                // Resume can restore them. Back on the main menu saves and quits.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                    if (step != 1)
                    {
                        if (step > 99)
                            Pause(gameTime);
                        step = 1;
                    }
                    else
                    {
                        Save(true);
                        base.Exit();
                    }

                TouchCollection touchCollection = TouchPanel.GetState();
                // Only touches in the Pressed state act, so holding a finger down triggers a
                // button once.
                foreach (TouchLocation tl in touchCollection)
                {
                    int mx = (int)tl.Position.X;
                    int my = (int)tl.Position.Y;

                    if (tl.State == TouchLocationState.Pressed)
                    {
                        if (step == 100)//interface 
                        {
                            // Nejam stays true while the tap has been used neither to pick ikra
                            // nor on a fish; only then is korm dropped.
                            Boolean Nejam = true;
                            if ((mx < ar) && (my > ay))
                            {
                                //izbor ikri
                                for (i = ikr.Count - 1; i > -1; i--)
                                    if (helper.InRect(ikr[i].x, ikr[i].y, ikr[i].deam, ikr[i].deam, mx, my))
                                    {
                                        // Walking from the end picks the item drawn last, which is
                                        // the one on top when items overlap. Collecting adds its i
                                        // and g to the player and ends the search.
                                        p.ikra += ikr[i].i;
                                        p.gens += ikr[i].g;
                                        ikr.RemoveAt(i);
                                        Nejam = false;
                                        break;
                                    }


                                //attack enemy
                                for (i = f.Count - 1; i > -1; i--)
                                    if (f[i].tip > 11 && helper.InRect(f[i].x, f[i].y, f[i].w, f[i].h, mx, my))
                                    {
                                        // Enemies are types above 11. The loop does not stop at
                                        // the first hit, so one tap damages every enemy under it,
                                        // and each hit adds a blast effect offset 60 px up-left of
                                        // the touch. Going backwards keeps RemoveAt from skipping
                                        // the next fish.
                                        f[i].enemyHp -= p.oruzie;
                                        anim.Add(new animation(0, spriteEff[0].c_sprite, 100, mx - 60, my - 60));// animation vzriv po adres
                                        if (f[i].enemyHp <= 0)
                                            f.RemoveAt(i);
                                    }
                                //teraz korm
                                if ((Nejam) && (p.kormready))
                                {
                                    // A tap on or just beside a fish (its size grown by 15) drops
                                    // no korm.
                                    foreach (fish rb in f)
                                    {
                                        if (helper.InRect(rb.x, rb.y, rb.w+15, rb.h+15, mx, my))
                                        {
                                            Nejam = false;
                                            break;
                                        }
                                    }
                                    if (Nejam)
                                    {
                                        // Dropping korm starts the reload. reloadkorm is the
                                        // absolute time in ms at which the per-update section
                                        // below sets kormready again. The item is placed 10 px
                                        // up-left of the tap.
                                        p.kormready = false;
                                        p.reloadkorm = gameTime.TotalGameTime.TotalMilliseconds + p.reloaddelay;
                                        NewKorm(p.kormTip, mx - 10, my - 10);
                                    }
                                }
                            }
                            else
                            {
                                // Button 0 buys one type 1 fish at a random spot for set.costMalek
                                // ikra. Buttons 3, 2 and 1 open their panels through SetStep, so
                                // each panel fades in.
                                if (buttonsRight[0].Contains(mx, my))
                                    if (p.ikra >= set.costMalek)
                                    {
                                        p.ikra -= set.costMalek;
                                        NewFish(1);
                                    }

                                if (buttonsRight[3].Contains(mx, my))
                                    SetStep(110);//Genetics

                                if (buttonsRight[2].Contains(mx, my))
                                    SetStep(120);//improvements

                                if (buttonsRight[1].Contains(mx, my))
                                    SetStep(130);//task

                            }
                        }
                        else if (step == 110)
                        {
                            // Genetics needs a type 3 fish from getBigRiba. Without one, only the
                            // close button responds.
                            if (buttonsGen[6].Contains(mx, my))
                                SetStep(100);

                            else if (getBigRiba() != -1)//if have big fish
                                for (i = 0; i < 6; i++)
                                {
                                    // lvl.g[level] is how many gene buttons work on this level;
                                    // with 2, only buttons 0 and 1 respond.
                                    if (i > lvl.g[level] - 1)//if gen not available
                                        break;

                                    // A gene is bought only if ikra and gens both cover its two
                                    // costs. NewFish appends to f, so idr still points at the type
                                    // 3 fish when it is removed after the new fish are added.
                                    if (buttonsGen[i].Contains(mx, my) && set.costGenI[i] <= p.ikra && set.costGenG[i] <= p.gens)//if razpoznal buton
                                    {
                                        int idr = getBigRiba();
                                        float x = f[idr].x;
                                        float y = f[idr].y;
                                        // Gene index to new fish type: 0 gives three type 4 fish,
                                        // 1 gives type 8, 2 type 7, 3 type 9, 4 type 10 and 5 type
                                        // 11. Each is placed where the type 3 fish was.
                                        switch (i)
                                        {//разводим рыбу в соответствии с генами
                                            case 0:
                                                NewFish(4, x, y); //ест и малек и икру
                                                NewFish(4, x, y);
                                                NewFish(4, x, y);
                                                f.RemoveAt(idr);
                                                break;
                                               
                                            case 2:
                                                NewFish(7, x, y);//зеркальный
                                                f.RemoveAt(idr);
                                                break;

                                            case 1:
                                                NewFish(8, x, y);//зеленая
                                                f.RemoveAt(idr);
                                                break;

                                            case 3:
                                                NewFish(9, x, y);//тепло-устойчивая и холодолюбивая
                                                f.RemoveAt(idr);
                                                break;
                                            case 4:
                                                NewFish(10, x, y);//однижды съедает всю икру и малька
                                                f.RemoveAt(idr);
                                                break;
                                            case 5:
                                                NewFish(11, x, y);//съедает свою икру
                                                f.RemoveAt(idr);
                                                break;
                                        }
                                         // Costs are taken after the switch and the panel closes.
                                         // The break means one tap buys at most one gene.
                                         p.ikra -= set.costGenI[i];
                                         p.gens -= set.costGenG[i];
                                         SetStep(100);
                                        break;
                                    }
                                }//for
                        }//screen Genetics
                        else if (step == 120)
                        {
                            // Three rows of upgrades: korm type, reload speed and damage. Each row
                            // is a chain: buying a slot marks it 1 (bought) and sets the next slot
                            // to 0. A slot can only be bought while it is 0.
                            if (buttonCloseUpd.Contains(mx, my))
                                SetStep(100);
                            else
                            {
                                // The type row offers lvl.k[level] - 1 options. With lvl.k[level]
                                // = 3, indices 0 and 1 are checked and index 2 breaks the loop; a
                                // value of 1 offers none.
                                for (i = 0; i < 3; i++)
                                    if ((i > lvl.k[level] - 2))
                                        break;
                                    else if (buttonsUpdT[i].Contains(mx, my) && set.costUpdTipKormI[i] <= p.ikra && set.costUpdTipKormG[i] <= p.gens && p.updTip[i] == 0)
                                    {
                                        p.ikra -= set.costUpdTipKormI[i];
                                        p.gens -= set.costUpdTipKormG[i];
                                        // Option i selects korm type i + 2, so the three options
                                        // give types 2, 3 and 4, matching img_korm[tip - 1].
                                        p.kormTip = i+2;
                                        p.updTip[i] = 1;
                                        if(i<2) p.updTip[i + 1] = 0;
                                    }

                                // The speed row offers lvl.s[level] - 1 options.
                                for (i = 0; i < 4; i++)
                                    if ((i > lvl.s[level] - 2))
                                        break;
                                    else if (buttonsUpdS[i].Contains(mx, my) && set.costUpdSpeedKormI[i] <= p.ikra && set.costUpdSpeedKormG[i] <= p.gens && p.updSpeed[i] == 0)
                                    {
                                        p.ikra -= set.costUpdSpeedKormI[i];
                                        p.gens -= set.costUpdSpeedKormG[i];
                                        // Option i uses spedsReload[i + 1] because index 0 is the
                                        // starting delay. The seconds value becomes milliseconds.
                                        p.reloaddelay = set.spedsReload[i+1]*1000;
                                        p.speedTip=i+1;
                                        p.updSpeed[i] = 1;
                                        if (i < 3) p.updSpeed[i + 1] = 0;
                                    }

                                // The damage row offers lvl.v[level] - 1 options. Option i sets
                                // p.oruzie to damages[i], and p_dam is refreshed so the top bar
                                // shows the new value.
                                for (i = 0; i < 4; i++)
                                    if ((i > lvl.v[level] - 2))
                                        break;
                                    else if (buttonsUpdV[i].Contains(mx, my) && set.costUpdVI[i] <= p.ikra && set.costUpdVG[i] <= p.gens && p.updv[i] == 0)
                                    {
                                        p.ikra -= set.costUpdVI[i];
                                        p.gens -= set.costUpdVG[i];
                                        p.oruzie = set.damages[i];
                                        p_dam = Convert.ToString(p.oruzie);
                                        p.updv[i] = 1;
                                        if (i < 3) p.updv[i + 1] = 0;
                                    }
                            }

                        }//screen improvements
                        else if (step == 130)
                        {
                            // Button 1 returns to play. Button 0 goes to the main menu through
                            // Pause, so enemy and ikra timers stop while the player is away.
                            if (buttonsObj[1].Contains(mx, my))
                                SetStep(100);
                            if (buttonsObj[0].Contains(mx, my))
                            {
                                Pause(gameTime);
                                step = 1;
                            }
                        }//screen task
                        else if (step == 2)//выбор уровня
                        {
                            // Level i responds only up to openLevel + 1, the first level not yet
                            // completed; with openLevel = -1, only level 0 responds. LoadLevel
                            // reuses the field i, so the loop breaks right after calling it.
                            for (i = 0; i < totalLevel; i++)
                            {
                                if (i > openLevel+1)
                                    break;
                                if (buttonsSelectLevel[i].Contains(mx, my))
                                {
                                    LoadLevel(i,gameTime);
                                    break;
                                }
                            }
                        }
                        else if (step == 150)//окошко победы
                        {
                            // The victory buttons ignore taps until the fade-in has reached full
                            // alpha.
                            if (ColorMenu.A == 255)
                            {
                                if (buttonsVictory[0].Contains(mx, my))
                                {
                                    // Returns to the menu with StartGame false, so the menu draws
                                    // no cont overlay and button 0 does nothing.
                                    StartGame = false;
                                    step = 1;
                                }
                                if (buttonsVictory[1].Contains(mx, my))
                                {
                                    // Loads the next level directly; LoadLevel resets the player
                                    // and sets step 100.
                                    LoadLevel(level+1,gameTime);
                                }
                            }
                        }
                        else if (step == 1)//MAIN MENU
                        {
                            // Button 0 continues only while a level is in progress, resuming its
                            // paused timers. Button 1 opens level select, 2 saves and exits, and 3
                            // shows help.
                            for (i = 0; i < buttonsMenu.Count(); i++ )
                            {
                                if (buttonsMenu[i].Contains(mx, my))
                                {
                                    switch (i)
                                    {
                                        case 0://start
                                            if (StartGame)
                                            {
                                                Resume(gameTime);
                                                step = 100;
                                            }
                                            break;
                                        case 1://выбор уровня
                                            step = 2;
                                            break;
                                        case 2://save and exit
                                            Save(true);
                                            Exit();
                                            break;
                                        case 3://справка
                                            step = 3;
                                            break;
                                        default:
                                            continue;

                                    }
                                }//if
                            }//for
                        }

                        else if (step == 3)//справка
                        {
                            // Help screen: only buttonhelp responds, returning to the main menu.
                            if (buttonhelp.Contains(mx, my))
                            {
                                step = 1;
                            }
                        }

                    }//if (tl.State == TouchLocationState.Pressed)
                }//foreach


                // The world keeps running on every screen with step 100 or above, including the
                // Genetics, improvement, task and victory panels. Only the main menu, level select
                // and help freeze it.
                if (step > 99)
                {

                    // animDelay is an absolute deadline in ms, so the shared fish frame advances
                    // every 70 ms, that is, about every third update at 30 updates a second.
                    if (animDelay < gameTime.TotalGameTime.TotalMilliseconds)
                    {
                        animDelay = gameTime.TotalGameTime.TotalMilliseconds + 70;
                        anim2[0].go();
                    }

                    // Objectives are checked once every 2 s, since delayVictory is in seconds. On
                    // success, openLevel rises to this level if it is higher, the level ends, and
                    // Save(false) clears the saved level while keeping openLevel.
                    if (delayVictory < gameTime.TotalGameTime.TotalSeconds)
                    {
                        delayVictory = gameTime.TotalGameTime.TotalSeconds + 2;
                        if(isVictory())
                        {
                            if (openLevel < level)
                                openLevel = level;
                            StartGame = false;
                            Save(false);
                            SetStep(150);
                        }
                    }
                    // ikra and korm move first, then the fish, which read both lists when seeking
                    // and eating.
                    UpdateIkra();
                    UpdateKorm();
                    UpdateRiba(gameTime);


                    // Walking backwards keeps RemoveAt from skipping the effect after a removed
                    // one.
                    for (i = anim.Count - 1; i > -1; i--)
                        if(anim[i].go())
                            anim.RemoveAt(i);

                    //korm
                    if (!p.kormready)
                    {
                        // Once game time passes reloadkorm, the next tap in the play area can drop
                        // korm again.
                        if (p.reloadkorm < gameTime.TotalGameTime.TotalMilliseconds)
                        {
                            p.kormready = true;
                        }
                    }

                    //enemy

                    if (gameTime.TotalGameTime.TotalSeconds > p.enemyDelay && lvl.enTip[level] > 0)
                    {
                        // The enemy type is 11 + lvl.enTip[level], so enTip 1, 2 and 3 give types
                        // 12, 13 and 14, and enTip 0 means no enemies. Each enemy enters at x
                        // -350, left of the screen, at y 350.
                        NewFish(11 + lvl.enTip[level], -350, 350);
                        // The next deadline counts from now: with a delay of 10 and a spawn at
                        // 30 s, the next one comes at 40 s.
                        p.enemyDelay = gameTime.TotalGameTime.TotalSeconds+lvl.enDelayNext[level];
                    }
                }//if(step>99)


                // SetStep sets ColorMenu to transparent black, and each update adds 15 to all four
                // channels. After 17 updates (about 0.57 s) every channel is exactly 255, so the
                // byte never wraps.
                if(step>109&&ColorMenu.A<255)
                {
                    ColorMenu.A+=15;
                    ColorMenu.R += 15;
                    ColorMenu.G += 15;
                    ColorMenu.B += 15;
                }
            }//if( start)
            else if (Logo)
                LoadContent2();

            

            base.Update(gameTime);
        }//update

        /// <summary>
        /// Draws the loading picture until Start is set, then the screen for the current step. All
        /// gameplay steps share one branch: background, korm, ikra, fish, reload indicator and
        /// effects, then DrawInterface for the top bar and the panel of the current step.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            spriteBatch.Begin();
            if (Start==false)
            {
                // Setting Logo here means LoadContent2 runs on the Update after the loading
                // picture has been drawn once.
                Logo = true;
                spriteBatch.Draw(loading, new Vector2(0, 0), Color.White);
            }
            else
            {
                switch (step)
                {
                    case 3://справка
                        spriteBatch.Draw(dis[3], new Vector2(0, 0), Color.White);
                        break;
                    case 1:
                        spriteBatch.Draw(dis[0], new Vector2(0, 0), Color.White);
                        // cont is drawn over the menu only while a level is running, which is also
                        // when menu button 0 works.
                        if (StartGame)
                            spriteBatch.Draw(cont, new Vector2(0, 0), Color.White);
                        break;
                    case 2://выбор уровня
                        spriteBatch.Draw(dis[1], new Vector2(0, 0), Color.White);
                        Color col;
                        for (i = 0; i < totalLevel; i++)
                        {
                            // Tint per level: completed levels (index up to openLevel) are Aqua,
                            // the next one is White, and the rest are the translucent Alpha. With
                            // openLevel = 1, levels 1 and 2 are Aqua, 3 is White, and 4 and 5 are
                            // faded.
                            if (i > openLevel)
                            {
                                if (i == openLevel + 1)
                                    col = Color.White;
                                else
                                    col = Alpha;
                            }
                            else
                                col = Color.Aqua;
                            spriteBatch.Draw(img_buttons[18], buttonsSelectLevel[i], col);
                            spriteBatch.DrawString(fonts[1], Convert.ToString(i + 1), new Vector2(buttonsSelectLevel[i].X + 20, buttonsSelectLevel[i].Y + 20), col);
                        }
                        break;
                    case 100://gameplay
                    case 110://Genetics
                    case 120://improvements
                    case 130://task
                    case 150://Victory
                        spriteBatch.Draw(acv, new Vector2(0, 0), Color.White);

                        // korm and ikra textures are chosen by tip - 1, so tips start at 1.
                        for (i = 0; i < k.Count; i++)
                            spriteBatch.Draw(img_korm[k[i].tip - 1], new Vector2(k[i].x, k[i].y), Color.White);

                        for (i = 0; i < ikr.Count; i++)
                            spriteBatch.Draw(img_ikra[ikr[i].tip - 1], new Vector2(ikr[i].x, ikr[i].y), Color.White);

                        for (i = 0; i < f.Count; i++)
                        {
                            // Types below 7, and type 9, use animated sprites with the shared
                            // frame anim2[0].step; the other types use one img_fish texture. A
                            // hungry fish under 100 hp is tinted green, and a fish fading in uses
                            // transparent for all four channels.
                            if (f[i].tip < 7 || f[i].tip==9)
                            {
                                if (f[i].golod && f[i].hp<100)
                                    spr[f[i].img_index].Draw(spriteBatch, (int)Convert.ToInt16(f[i].x), (int)f[i].y, anim2[0].step, Color.Green);
                                else
                                    if (f[i].transp)
                                        spr[f[i].img_index].Draw(spriteBatch, (int)Convert.ToInt16(f[i].x), (int)f[i].y, anim2[0].step, new Color((int)f[i].transparent, (int)f[i].transparent, (int)f[i].transparent, (int)f[i].transparent));
                                    else
                                        spr[f[i].img_index].Draw(spriteBatch, (int)Convert.ToInt16(f[i].x), (int)f[i].y, anim2[0].step, Color.White);
                            }
                            else
                            {
                                if (f[i].transp)
                                    spriteBatch.Draw(img_fish[f[i].img_index], new Vector2(f[i].x, f[i].y), new Color((int)f[i].transparent, (int)f[i].transparent, (int)f[i].transparent, (int)f[i].transparent));
                                else
                                    spriteBatch.Draw(img_fish[f[i].img_index], new Vector2(f[i].x, f[i].y), Color.White);
                                // Enemies (types above 11) show a health bar only once they are
                                // damaged.
                                if (f[i].tip > 11 && (f[i].enemyHp != f[i].enemyHpMax))
                                {
                                    // The bar width is the remaining health as a percentage of 100
                                    // px: 30 of 60 hp gives 50. hp2 is drawn at its own size
                                    // behind it, and hp1 is stretched from the 1x10 source hp_rect
                                    // to that width.
                                    int transp = (int)((float)f[i].enemyHp / (float)f[i].enemyHpMax * 100);
                                    Rectangle hpos = new Rectangle((int)f[i].x + 30, (int)f[i].y, transp, 10);
                                    spriteBatch.Draw(hp2, new Vector2((int)f[i].x + 30, (int)f[i].y), Color.White);
                                    spriteBatch.Draw(hp1, hpos, hp_rect, Color.White);
                                }
                            }
                        }
                        // The indicator at the top shows the selected korm type; while it reloads,
                        // the type is greyed and the reload text is shown.
                        if (p.kormready)
                        {
                            spriteBatch.DrawString(fonts[0], txt_reload[0], new Vector2(360, 5), col_reload[0]);
                            spriteBatch.Draw(img_korm[p.kormTip - 1], new Vector2(330, 5), Color.White);
                        }
                        else
                        {
                            spriteBatch.DrawString(fonts[0], txt_reload[1], new Vector2(360, 5), col_reload[1]);
                            spriteBatch.Draw(img_korm[p.kormTip - 1], new Vector2(330, 5), new Color(125, 125, 125, 125));
                        }

                        foreach (animation a in anim)
                        {
                            // Effect tips below 100 index spr, and tips from 100 index spriteEff.
                            if (a.tip < 100)
                                spr[a.tip].Draw(spriteBatch, a.x, a.y, a.step, a.transp);
                            else
                                spriteEff[a.tip - 100].Draw(spriteBatch, a.x, a.y, a.step,Color.White);
                        }

                        // DrawInterface goes last so text and panels appear over the world.
                        DrawInterface(spriteBatch);
                        break;
                    default:
                        break;
                }
            }//else start


                spriteBatch.End();
            base.Draw(gameTime);
        }//draw
        //--------------Interface---------------

        private void DrawInterface(SpriteBatch s)
        {
            // Top bar: ikra count, gens count and the cached damage text p_dam. Next come the four
            // right-hand buttons, with the price of a new fish written on button 0.
            s.DrawString(fonts[0], Convert.ToString(p.ikra), new Vector2(30, 0), Color.Orange);
            s.DrawString(fonts[0], Convert.ToString(p.gens), new Vector2(160, 00), Color.LightSkyBlue);
            s.DrawString(fonts[0], p_dam, v_dam , Color.White);
         
            for (i = 0; i < 4; i++)
                s.Draw(img_buttons[i], buttonsRight[i], Color.White);
            s.DrawString(fonts[0], Convert.ToString(set.costMalek), new Vector2(buttonsRight[0].X + 10, buttonsRight[0].Y + 70), Color.Orange);

            // The Genetics panel follows the touch handler's rules. If the level has no genes, or
            // there is no type 3 fish, it shows a message and only the close button. Otherwise it
            // shows the close button and the first lvl.g[level] genes with their ikra and gens
            // costs.
            if (step == 110)
            {
                spriteBatch.Draw(gen_m, new Vector2(0, 0), ColorMenu);
                if (lvl.g[level] == 0)
                {
                    s.DrawString(fonts[0], "Not available", new Vector2(buttonsGen[0].X, buttonsGen[0].Y), Color.White);
                    spriteBatch.Draw(img_buttons[10], buttonsGen[6], Color.White);
                    return;
                }

                if (getBigRiba() == -1)
                {
                    s.DrawString(fonts[0], "No bolshth fish. \nGrow a big fish and try again.", new Vector2(buttonsGen[0].X, buttonsGen[0].Y), Color.White);
                    spriteBatch.Draw(img_buttons[10], buttonsGen[6], Color.White);
                    return;
                }
                for (i = 0; i < 7; i++)
                {
                    // img_buttons[4] to [10] belong to gene slots 0 to 5 and the close button.
                    if (i == 6)
                        spriteBatch.Draw(img_buttons[i + 4], buttonsGen[i], Color.White);
                    if (i < 6 && i <= lvl.g[level] - 1)
                    {
                        spriteBatch.Draw(img_buttons[i + 4], buttonsGen[i], Color.White);
                        spriteBatch.Draw(img_buttons[i + 4], buttonsGen[i], Color.White);
                        s.DrawString(fonts[0], Convert.ToString(set.costGenI[i]), new Vector2(buttonsGen[i].X + 20, buttonsGen[i].Y + 120), Color.Orange);
                        s.DrawString(fonts[0], Convert.ToString(set.costGenG[i]), new Vector2(buttonsGen[i].X + 90, buttonsGen[i].Y + 120), Color.LightSkyBlue);
                    }
                }
            }
            else if (step == 120)
            {
                spriteBatch.Draw(upg_m, new Vector2(0, 0), ColorMenu);
                // "Not available" appears when both the type and speed rows offer nothing; the
                // damage row is not part of this test.
                if ((lvl.k[level] == 1) && (lvl.s[level] == 1))
                {
                    s.DrawString(fonts[0], "Not available", new Vector2(buttonsUpdT[0].X, buttonsUpdT[0].Y), Color.White);
                }
                // Slot states: 1 is drawn Aqua as bought, 0 is drawn white with its costs, and
                // values of 2 or more are not drawn.
                for (i = 0; i < 3; i++)
                    if (p.updTip[i] < 2)
                    {
                        if ((i > lvl.k[level] - 2))
                            break;

                        if (p.updTip[i] == 1)
                        {
                            spriteBatch.Draw(img_buttons[i + 11], buttonsUpdT[i], Color.Aqua);
                        }
                        else if (p.updTip[i] == 0)
                        {
                            spriteBatch.Draw(img_buttons[i + 11], buttonsUpdT[i], Color.White);
                            s.DrawString(fonts[0], Convert.ToString(set.costUpdTipKormI[i]), new Vector2(buttonsUpdT[i].X + 20, buttonsUpdT[i].Y + 55), Color.Orange);
                            s.DrawString(fonts[0], Convert.ToString(set.costUpdTipKormG[i]), new Vector2(buttonsUpdT[i].X + 90, buttonsUpdT[i].Y + 55), Color.LightSkyBlue);
                        }
                    }


                for (i = 0; i < 4; i++)
                    if (i > lvl.s[level] - 2)
                        break;
                    else
                        if (p.updSpeed[i] < 2)
                        {
                            if (p.updSpeed[i] == 1)
                            {
                                spriteBatch.Draw(img_buttons[16], buttonsUpdS[i], Color.Aqua);
                                s.DrawString(fonts[0], Convert.ToString(set.spedsReload[i + 1]) + " sec." , new Vector2(buttonsUpdS[i].X + 30, buttonsUpdS[i].Y + 20), Color.Aqua);
                            }
                            else if (p.updSpeed[i] == 0)
                            {
                                spriteBatch.Draw(img_buttons[16], buttonsUpdS[i], Color.White);
                                s.DrawString(fonts[0], Convert.ToString(set.spedsReload[i + 1]) + " sec.", new Vector2(buttonsUpdS[i].X + 30, buttonsUpdS[i].Y + 20), Color.White);
                                s.DrawString(fonts[0], Convert.ToString(set.costUpdSpeedKormI[i]), new Vector2(buttonsUpdS[i].X + 20, buttonsUpdS[i].Y + 55), Color.Orange);
                                s.DrawString(fonts[0], Convert.ToString(set.costUpdSpeedKormG[i]), new Vector2(buttonsUpdS[i].X + 90, buttonsUpdS[i].Y + 55), Color.LightSkyBlue);
                            }
                        }


                // Damage slots are drawn for the values 1 and 0 only; other values draw nothing.
                for (i = 0; i < 4; i++)
                    if (i > lvl.v[level] - 2)
                        break;
                    else
                        if (p.updv[i] == 1)
                        {
                            spriteBatch.Draw(img_buttons[20], buttonsUpdV[i], Color.Aqua);
                            s.DrawString(fonts[0], Convert.ToString(set.damages[i]), new Vector2(buttonsUpdV[i].X + 50, buttonsUpdV[i].Y + 20), Color.Aqua);
                        }
                        else if (p.updv[i] == 0)
                        {
                            spriteBatch.Draw(img_buttons[20], buttonsUpdV[i], Color.White);
                            s.DrawString(fonts[0], Convert.ToString(set.damages[i]), new Vector2(buttonsUpdV[i].X + 50, buttonsUpdV[i].Y + 20), Color.White);
                            s.DrawString(fonts[0], Convert.ToString(set.costUpdVI[i]), new Vector2(buttonsUpdV[i].X + 20, buttonsUpdV[i].Y + 55), Color.Orange);
                            s.DrawString(fonts[0], Convert.ToString(set.costUpdVG[i]), new Vector2(buttonsUpdV[i].X + 90, buttonsUpdV[i].Y + 55), Color.LightSkyBlue);
                        }

                // Close button of the improvements panel, matching buttonCloseUpd in Update.
                spriteBatch.Draw(img_buttons[15], buttonCloseUpd, Color.White);
            }
            else if (step == 130)
            {
                // Lists each objective top to bottom at x 50. y advances by the icon height plus
                // 20, and y_msx keeps the icon's vertical middle so the count text at x_txt lines
                // up with it.
                int x = 50, y = 100, y_msx = 0, x_txt = x + 150;
                spriteBatch.Draw(obj_m, new Vector2(0, 0), ColorMenu);

                i = 0;
                while (i < Obj_str.Count)
                {
                    string txt = ""; 
                    switch (Obj_str[i])
                    {
                        // An 'h' objective draws no icon and empty text.
                        case 'h':
                            break;
                        case '0':
                        case '1':
                        case '2':
                        case '3':
                        case '4':
                        case '5':
                        case '6':
                        case '7':
                        case '8':
                        case '9':
                                // Convert.ToInt16 of a char gives its character code, and '0' is
                                // 48, so '0' to '9' become fish types 1 to 10.
                                int z = Convert.ToInt16(Obj_str[i])-47;
                                // This local p is a picture index; inside this case it hides the
                                // player field p.
                                int p=0;
                                // Maps the fish type to a picture index: types 1–6 use sprite
                                // frame (tip-1)*2, and type 9 uses sprite 12. The other types use
                                // img_fish entries.
                                if (z < 7) p = (z - 1) * 2;
                                else if (z == 7) p = 0;
                                else if (z == 8) p = 1;
                                else if (z == 9) p = 12;
                                else if (z == 10) p = 4;
                                else if (z == 11) p = 2;
                                if (z < 7 || z == 9)// sprite
                                {
                                    spr[p].Draw(spriteBatch, x, y, 1, Color.White);
                                    y_msx = y + spr[p].h / 2;
                                    y += spr[p].h + 20;
                                }
                                else//png
                                {
                                    spriteBatch.Draw(img_fish[p], new Vector2(x, y), Color.White);
                                    y_msx = y + img_fish[p].Height / 2;
                                    y += img_fish[p].Height + 20;   
                                }
                                txt = "X " + Convert.ToString(Obj_int[i]); 
                            break;

                        // 'i' objectives use the first ikra image and 'g' objectives the fourth;
                        // each takes a fixed 70 px of height.
                        case 'i':
                            spriteBatch.Draw(img_ikra[0], new Vector2(x, y), Color.White);
                            y_msx = y + 25;
                            y += 70;
                            txt = "X " + Convert.ToString(Obj_int[i]); 
                            break;
                        case 'g':
                            spriteBatch.Draw(img_ikra[3], new Vector2(x, y), Color.White);
                            y_msx = y + 25;
                            y += 70;
                            txt = "X " + Convert.ToString(Obj_int[i]); 
                            break;
                    }

                    spriteBatch.DrawString(fonts[0], txt, new Vector2(x_txt, y_msx - 15), Color.White);

                    // The wrapped task text obj is drawn at the same spot on each pass, so it
                    // appears only when at least one objective exists.
                    spriteBatch.DrawString(fonts[1], obj, new Vector2(350, 150), Color.White);
                    i++;
                }
            }
            else if (step == 150)
            {
                spriteBatch.Draw(dis[2], new Vector2(0, 0), ColorMenu);
                spriteBatch.DrawString(fonts[1], "Level " + Convert.ToString(level + 1) + " complete!", new Vector2(100, 150), Color.White);
                // The new-gene line compares this level's gene count with the next level's in
                // lvl.g.
                if (lvl.g[level] < lvl.g[level + 1])
                    spriteBatch.DrawString(fonts[1], "A new gene is available!", new Vector2(100, 220), Color.White);
            }
        }//DrawInterface

        /// <summary>
        /// Returns true when every objective holds. A digit needs at least that many live fish of
        /// type char code - 47, 'i' and 'g' need the player's ikra and gens to reach the count, and
        /// 'h' always passes. With no objectives it returns true, and it stops at the first unmet
        /// one. For example, '3' with 2 and 'i' with 50 need two type 4 fish and 50 ikra.
        /// </summary>
        bool isVictory()
        {
            for(i=0;i<Obj_int.Count();i++)
            {
                char c = Obj_str[i];
                switch (c)
                {
                    case 'h':
                        break;
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                        int ch = Convert.ToInt16(Obj_str[i]) - 47;
                        int ch2=0;
                        foreach(fish rb in f)
                        {
                            if (rb.tip == ch)
                                ch2++;
                        }
                        if (ch2 < Obj_int[i])
                            return false;
                        break;

                    case 'i':
                        if (p.ikra < Obj_int[i])
                            return false;
                        break;
                    case 'g':
                        if (p.gens < Obj_int[i])
                            return false;
                        break;
                }
            }
            return true;
        }


        /// <summary>
        /// Splits the text at spaces and builds lines greedily: a word joins the current line if
        /// the measured string stays narrower than x, otherwise it starts a new line. MeasureString
        /// reports the widest line of multi-line text, so earlier lines already under x do not
        /// change the test. The result begins with a space or a newline because s starts empty.
        /// </summary>
        private string strbr(int x, string str, SpriteFont font)//сделать текст под нужный -=разбить на строки=-
        {
            string s = "";
            int k = 0;
            string[] a = str.Split(' ');
            for (; k < a.Length; k++)
            {
                if (font.MeasureString(s + " " + a[k]).X < x)
                    s += " " + a[k];
                else
                    s += "\n" + a[k];
            }
            return s;
        }
        //--------------------------------------------



       private void SetStep(int s)//смена панелькей
        {
            // Resetting ColorMenu to transparent black restarts the fade-in that Update applies
            // for steps above 109. For the task panel, the level text is wrapped to 400 px once
            // here rather than on every Draw.
            ColorMenu = new Color(0, 0, 0, 0);
            step=s;
            if (s == 130)//панелька "задание"
                obj = strbr(400, lvl.info[level], fonts[1]);
        }


        /// <summary>
        /// Starts level l from scratch: a new player and empty fish, korm, ikra and objective
        /// lists. It then loads the objectives, starting fish, resources, background and first
        /// enemy time from lvl, sets StartGame and shows the gameplay screen. Load also calls it
        /// and then swaps in the saved player and lists.
        /// </summary>
        private void LoadLevel(int l, GameTime t)//загружать уровень,l-номер уровня
        {
            p = new player();
            f.Clear();
            Obj_int.Clear();
            Obj_str.Clear();
            k.Clear();
            ikr.Clear();
           
            level = l;
            // lvl.obj[l] holds tokens separated by '|'. The first char is the objective kind and
            // the rest is its count, so '32' means two fish of type 4 and 'i50' means 50 ikra.
            string[] objs = lvl.obj[l].Split('|');//загрузка информации о "задании" на этот уровень
            for (i = 0; i < objs.Count();i++ )
            {
                Obj_str.Add(objs[i][0]);
                Obj_int.Add(Convert.ToInt16(objs[i].Substring(1)));
            }
            // Each char of StartFish[l] becomes one fish of type char code - 47 at a random spot,
            // so "00" gives two type 1 fish.
            for (i = 0; i < lvl.StartFish[l].Length; i++) //загрузка начальных рыб
                NewFish(Convert.ToInt16(lvl.StartFish[l][i])-47);

            p.gens = lvl.ResG[l];//загрузка начального кол-ва гена и икры
            p.ikra = lvl.ResI[l];
            
            // Levels 0–4 use fon0, 5–9 use fon1, and later ones use fon2.
            if (l<5) acv = Content.Load<Texture2D>("fon0");//загрузка фоновой картинки
            else
                if (l < 10) acv = Content.Load<Texture2D>("fon1");
                else acv = Content.Load<Texture2D>("fon2");

            // enemyDelay is an absolute time in seconds, compared with TotalSeconds in Update and
            // shifted by Pause and Resume.
            p.enemyDelay = t.TotalGameTime.TotalSeconds + lvl.enDelayFirst[l];//выставляем таймаут для первого врага
            
            StartGame = true;
            SetStep(100);
        }

        /// <summary>
        /// Moves fish n 3 px toward the nearest korm and returns false, or returns true when there
        /// is none so the caller lets it wander. Distances run from the fish point (x + rx, y + ry)
        /// to the korm point offset by 25 on each axis.
        /// </summary>
        private Boolean ToEda(int n)//(Константы)
        {
            int i;
            double langle = 0;
            float vx=0,vy=0;
            for (i = k.Count - 1; i > -1; i--)
            {
                float udlx = k[i].x +25- (f[n].x+f[n].rx);
                float udly = k[i].y +25- (f[n].y+f[n].ry);
                double langle2 = Math.Sqrt(udlx * udlx + udly * udly);
                // langle stays 0 until a korm is found, so 0 marks "no target". The same test
                // keeps 3 / langle from dividing by zero below.
                if (langle == 0 || langle > langle2)
                {
                    langle = langle2;vx=udlx;vy=udly;
                }
            }
            if (langle != 0)
            {
                // Picks the even sprite for the type, or the following odd one when the target is
                // to the left.
                f[n].img_index = (f[n].tip-1) * 2;
                if (vx < 0) f[n].img_index++;
                // Scaling the offset by 3 / distance gives a step of length 3: an offset of (30,
                // 40) at distance 50 moves (1.8, 2.4).
                f[n].x += (float)((3/langle) * vx);
                f[n].y += (float)((3/langle) * vy);
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Same seeking as ToEda, but the targets are fish of type 1 or 4 and the sprite is 12 or
        /// 13. UpdateRiba uses it for type 9, which is never a target itself.
        /// </summary>
        private Boolean ToEda2(int n)//рыба, которая ест рыбу(константы)
        {
            int i;
            double langle = 0;
            float vx = 0, vy = 0;
            for (i = f.Count - 1; i > -1; i--)
            {
                if (f[i].tip == 1 || f[i].tip==4)
                {
                    float udlx = f[i].x + f[i].rx - (f[n].x + f[n].rx);
                    float udly = f[i].y + f[i].ry - (f[n].y + f[n].ry);
                    double langle2 = Math.Sqrt(udlx * udlx + udly * udly);
                    if (langle == 0 || langle > langle2)
                    {
                        langle = langle2; vx = udlx; vy = udly;
                    }
                }
            }
            if (langle != 0)
            {
                f[n].img_index = 12;
                if (vx < 0) f[n].img_index++;
                f[n].x += (float)((3 / langle) * vx);
                f[n].y += (float)((3 / langle) * vy);
                return false;
            }
            else
                return true;
        }


        //--------------------------------------------------------
        private void NewIkra(int tip, float x, float y)
        {
            // Creates an ikra item of the given tip at (x, y) and appends it; SetTip supplies its
            // other values.
            ikra a = new ikra();
            a.x = x;a.y = y;
            a.SetTip(tip);
            ikr.Add(a);
        }
        private void NewFish(int tip)
        {
            fish a = new fish();
            // Random.Next excludes its upper bound, so x is 0–599 and y is 20–399.
            a.x=rand.Next(0,600);a.y=rand.Next(20,400);
            a.SetTip(tip);
            f.Add(a);
        }
        /// <summary>
        /// Places the fish at a given point, as gene changes and enemy spawns need.
        /// </summary>
        private void NewFish(int tip,float x,float y)
        {
            fish a = new fish();
            a.x = x; a.y = y; 
            a.SetTip(tip);
            f.Add(a);
        }
        private void NewKorm(int tip, float x, float y)
        {
            korm a = new korm();
            a.SetTip(tip);
            a.x = x; a.y = y;
            k.Add(a);
        }
        private void NewKorm(int tip, float x, float y,float speed)
        {
            korm a = new korm();
            a.SetTip(tip);
            a.x = x; a.y = y;
            // sx is set after SetTip so it overrides whatever SetTip gives; type 8 fish use this
            // with -2.
            a.sx = speed;
            k.Add(a);
        }
        private void UpdateKorm()
        {
            // Move returns true when an item must go. Walking backwards keeps RemoveAt from
            // skipping items.
            for (i=k.Count-1;i>-1;i--)
            { if (k[i].Move())
                k.RemoveAt(i); }
        }
        private void UpdateIkra()
        {
            for (i = ikr.Count - 1; i > -1; i--)
            {
                if (ikr[i].Move())
                    ikr.RemoveAt(i);
            }
        }
        /// <summary>
        /// Advances every fish once per update, from the end of the list so removals do not skip
        /// items. Each type has its own behaviour: 1–6 live on hp and korm, 7 collects ikra, 8
        /// drops korm, 9 eats small fish, 10 and 11 only wander, and 12–14 are enemies. ikratime
        /// values are absolute seconds.
        /// </summary>
        public void UpdateRiba(GameTime t)//update
        {
            for (i=f.Count-1; i>=0; i--)
            {
                // Fade-in: transparent rises by 5 per update, and the flag clears at exactly 255.
                if (f[i].transp)
                {
                    f[i].transparent += 5;
                    if (f[i].transparent == 255)
                        f[i].transp = false;
                }
                // A hungry fish whose hp has run out is removed here, before its type logic runs.
                if (f[i].golod && f[i].hp <= 0)
                {
                    f.RemoveAt(i);
                    continue;
                }
                switch (f[i].tip)
                {
                    #region rib golod
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        // hp counts down one per update in two phases. While fed, the fish wanders
                        // until hp hits 0, then turns hungry with 200 more. A hungry fish seeks
                        // korm and is removed when hp runs out again, about 6.7 s later at 30
                        // updates a second.
                        if (f[i].golod == false)
                        {
                            if (f[i].hp > 0)
                            {
                                f[i].hp -= 1;
                                f[i].MoveRiba(rand);
                            }
                            else
                            {
                                f[i].golod = true;
                                f[i].hp = 200;
                            }
                        }
                        else
                        {
                            f[i].hp -= 1;
                            if (ToEda(i))
                                f[i].MoveRiba(rand);

                        }
                        // Eda is called in both phases but only eats once hp is at or below
                        // maxhp2.
                        Eda(i);

                        // Types 1 and 4 produce nothing. The others go through IkraGen at most
                        // once every 10 s.
                        if (f[i].tip!=1 && f[i].tip!=4 && t.TotalGameTime.TotalSeconds > f[i].ikratime)
                        {
                            IkraGen(i);
                            f[i].ikratime = t.TotalGameTime.TotalSeconds + 10;
                        }
                        break;
                    #endregion
                    #region krab
                    // Crabs never starve; MoveKrab does all their work.
                    case 7://краб(без голодания)
                        MoveKrab(i);
                        break;
                    #endregion
                    #region fish10
                    case 8://10 не голодает и кормит
                        f[i].MoveRiba(rand);
                        if (t.TotalGameTime.TotalSeconds > f[i].ikratime)
                        {
                            // Type 8 never starves and every 10 s drops a type 1 korm below its
                            // centre (y + ry * 2) with horizontal speed -2.
                            NewKorm(1, f[i].x + f[i].rx, f[i].y + f[i].ry * 2, -2);
                            f[i].ikratime = t.TotalGameTime.TotalSeconds + 10;
                        }
                        break;
                    #endregion
                    #region fish10_
                    // Type 9 follows the same two-phase hunger with 400 for the hungry phase,
                    // hunts through ToEda2 and Eda2, and adds a type 3 ikra every 10 s.
                    case 9://10_ может голодать
                        if (f[i].golod == false)
                        {
                            if (f[i].hp > 0)
                            {
                                f[i].hp -= 1;
                                f[i].MoveRiba(rand);
                            }
                            else
                            {
                                f[i].golod = true;
                                f[i].hp = 400;
                            }
                        }
                        else
                        {
                            f[i].hp -= 1;
                            if (ToEda2(i))
                                f[i].MoveRiba(rand);
                        }
                        if ((f[i].tip != 1 && f[i].tip!=4) && t.TotalGameTime.TotalSeconds > f[i].ikratime)
                        {
                            NewIkra(3, f[i].x, f[i].y);
                            f[i].ikratime = t.TotalGameTime.TotalSeconds + 10;
                        }
                        Eda2(i);
                        break;
                    #endregion
                    #region fish10_zerkalna
                    case 10://10_ зеркальная
                        f[i].MoveRiba(rand);
                        break;
                    #endregion
                    // Types 10 and 11 only wander.
                    case 11:
                        f[i].MoveRiba(rand);
                        break;
                    // All three enemy types wander and, once their ikratime has passed, try Eda3,
                    // which sets a 7 s wait after a meal.
                    case 12://враг1 медленный
                    case 13://враг2 быстрый
                    case 14://враг 3 может есть рыбу
                        f[i].MoveRiba(rand);
                        if (t.TotalGameTime.TotalSeconds > f[i].ikratime)
                        {
                            Eda3(i, t);
                        }
                        break;
                }
            }

        }
        /// <summary>
        /// The crab sinks by msy per update until y reaches 420, then works along the bottom. It
        /// collects any ikra whose point (x + 25, y + 25) lies inside it, crediting the player as a
        /// tap would; otherwise it walks toward the lowest ikra. loock records which fish index has
        /// claimed an item, so crabs do not chase the same one.
        /// </summary>
        private void MoveKrab(int n)//икроккрадка
        {
            if (f[n].y < 420)
            {
                f[n].y += f[n].msy;
            }
            else
            {
                // my first holds the largest ikra y found, with -100 meaning none; it is later
                // reused for the horizontal step.
                float my = -100;int mi=0;
                for (int i = ikr.Count - 1; i > -1; i--)
                {
                    if (helper.InRect(f[n].x, f[n].y, f[n].w, f[n].h, ikr[i].x + 25, ikr[i].y + 25))
                    {
                        p.ikra += ikr[i].i;
                        p.gens += ikr[i].g;
                        ikr.RemoveAt(i);
                        my = -100;
                        break;
                    }
                    else
                    {
                        // An item claimed by another crab is skipped. This crab's own claim is
                        // dropped so the item can be chosen afresh and claimed again below.
                        if (ikr[i].loock > -1)
                        {
                            if (ikr[i].loock != n)
                                continue;
                            else 
                                ikr[i].loock = -1;
                        }
                        if (ikr[i].y > my)
                        {
                            my = ikr[i].y;
                            mi=i;
                        }
                    }
                }
                if (my > -100)
                {
                    ikr[mi].loock = n;
                    // Horizontal step toward the item's point, clamped to ±msy: with msy 2 and a
                    // gap of 15, the crab moves 2.
                    my = (ikr[mi].x + 25) - (f[n].x + f[n].rx);
                    if (my > f[n].msy) my = f[n].msy;
                    if (my < -f[n].msy) my = -f[n].msy;
                    f[n].x += my;
                }
            }
        }
        /// <summary>
        /// Maps fish type to ikra tip: 2 gives 1, 3 gives 2, 5 gives 4, and 6 gives 5. Other types
        /// produce nothing.
        /// </summary>
        private void IkraGen(int n)//рыба порождает икру
        {
            int ri = 0;
            switch (f[n].tip)
            {
                case 2:
                    ri = 1;
                    break;
                case 3:
                    ri = 2;
                    break;
                case 5:
                    ri = 4;
                    break;
                case 6:
                    ri = 5;
                    break;
            }
            if (ri > 0)
                NewIkra(ri, f[n].x, f[n].y);
        }
        /// <summary>
        /// Fish n eats the first korm, searching from the newest, whose 30x30 box holds the fish
        /// point (x + rx, y + ry).
        /// </summary>
        private void Eda(int n)//рыба поедает корм
        {
            // A fish with hp above maxhp2 is not hungry enough to eat.
            if (f[n].hp > f[n].maxhp2)//если не голодает
                return;

            for (int i = k.Count - 1; i > -1; i--)
            {
                Rectangle ka = new Rectangle((int)k[i].x, (int)k[i].y, 30, 30);
                if (ka.Contains((int)f[n].x + f[n].rx, (int)f[n].y + f[n].ry))
                {
                    
                    njam(n, i);
                    break;
                }
            }
        }
        /// <summary>
        /// Type 9 eats the first fish of type 1 or 4 whose top-left point lies in its rectangle,
        /// under the same maxhp2 rule as Eda.
        /// </summary>
        private void Eda2(int n)//10_ кушает других
        {
            if (f[n].hp > f[n].maxhp2)//если не голодает
                return;

            for (int i = f.Count - 1; i > -1; i--)
            {
                if (f[i].tip == 1 || f[i].tip == 4)
                    if (helper.InRect(f[n].x, f[n].y, f[n].w, f[n].h, f[i].x, f[i].y))
                    {
                        njam2(n, i);
                        break;
                    }
            }
            
        }
        /// <summary>
        /// Enemy n eats the first fish of type 11 or lower whose top-left point lies in its
        /// rectangle, then must wait 7 s before eating again. It returns whether it ate.
        /// </summary>
        private Boolean Eda3(int n,GameTime t)//враг14 кушает рыбу(всех)
        {
            for (int i = f.Count - 1; i > -1; i--)
            {
                if (f[i].tip <= 11)
                if (helper.InRect(f[n].x, f[n].y, f[n].w, f[n].h, f[i].x, f[i].y))
                {
                    f[n].ikratime = t.TotalGameTime.TotalSeconds+7;
                    njam2(n, i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fish ri eats korm ki: hunger ends, hp refills to maxhp, the korm's xp is added and the
        /// korm is removed. If levelupxp is positive and xp has reached it, the fish becomes type
        /// nexttip; with a levelupxp of 0 it never changes type this way.
        /// </summary>
        private void njam(int ri,int ki)////рыба ест корм
            {
                f[ri].golod = false;
                f[ri].hp = f[ri].maxhp;
                f[ri].xp+=k[ki].xp;
                f[ri].img();
                k.RemoveAt(ki);
                if ((f[ri].levelupxp > 0) && (f[ri].levelupxp <= f[ri].xp))
                    f[ri].SetTip(f[ri].nexttip);
            }
        /// <summary>
        /// Same as njam, but for eating fish ki and with no xp gain; the eaten fish is removed from
        /// f.
        /// </summary>
        private void njam2(int ri,int ki)//рыба ест других рыб
        {
            f[ri].golod = false;
            f[ri].hp = f[ri].maxhp;
            f[ri].img();
            f.RemoveAt(ki);
        }
        /// <summary>
        /// Returns the index of the first type 3 fish, which Genetics replaces, or -1 if there is
        /// none.
        /// </summary>
        private int getBigRiba()//поиск жирной рыбы для ГЕНЕТИКИ
        {
            for (int i = 0; i < f.Count; i++)
                if (f[i].tip == 3)//ищем одну жирную рыбу
                    return i;
            return -1;//если не нашли жирную рыбу
        }

        /// <summary>
        /// Reverse of Pause: adds the current time to the remaining times so the deadlines are
        /// absolute again. An enemy due at 40 s, paused at 30 s (stored as 10) and resumed at 100 s
        /// arrives at 110 s.
        /// </summary>
        private void Resume(GameTime t)//возобновляет прошлые показатели
        {
            p.enemyDelay = t.TotalGameTime.TotalSeconds + p.enemyDelay;
            foreach(fish ft in f)
            {
                ft.ikratime = ft.ikratime + t.TotalGameTime.TotalSeconds;
            }
        }
        /// <summary>
        /// Turns enemyDelay and every fish's ikratime into time remaining, so time spent off the
        /// game screens does not count. Calls must pair with Resume; calling either one twice in a
        /// row shifts the timers.
        /// </summary>
        private void Pause(GameTime t)//приостанавливает, до возврата на экран
        {
            p.enemyDelay -= t.TotalGameTime.TotalSeconds;
            foreach (fish ft in f)
            {
                ft.ikratime =ft.ikratime-t.TotalGameTime.TotalSeconds;
            }
        }
        /// <summary>
        /// With startgame true and a level running, it stores the level, the player and the three
        /// lists. Otherwise it stores level -1, so Load restores no level. openLevel is stored
        /// either way, and then the settings are written.
        /// </summary>
        private void Save(Boolean startgame)
        {
            if (startgame && StartGame)
            {
                IsolatedStorageSettings.ApplicationSettings["level"] = level;
                IsolatedStorageSettings.ApplicationSettings["p"] = p;
                IsolatedStorageSettings.ApplicationSettings["f"] = f;
                IsolatedStorageSettings.ApplicationSettings["i"] = ikr;
                IsolatedStorageSettings.ApplicationSettings["k"] = k;
            }
            else
            {
                IsolatedStorageSettings.ApplicationSettings["level"] = -1;
            }
            IsolatedStorageSettings.ApplicationSettings["open"] = openLevel;
            IsolatedStorageSettings.ApplicationSettings.Save();
        }

        /// <summary>
        /// Restores progress at start-up. With a saved level, LoadLevel rebuilds the level's
        /// objectives and background, then the saved player and lists replace the fresh ones. step
        /// is set to 1 last because LoadLevel sets 100, so the game opens on the main menu, with
        /// StartGame left true by LoadLevel when a level was restored.
        /// </summary>
        private void Load()//загрузка игры
        {
            StartGame = false;
            if(IsolatedStorageSettings.ApplicationSettings.Contains("level"))
            {
                IsolatedStorageSettings.ApplicationSettings.TryGetValue<int>("open", out openLevel);
                IsolatedStorageSettings.ApplicationSettings.TryGetValue<int>("level", out level);
                if (level > -1)
                {
                    // new GameTime() has zero total time, so the enemy delay set here is a plain
                    // duration until the saved player replaces it.
                    LoadLevel(level, new GameTime());
                    IsolatedStorageSettings.ApplicationSettings.TryGetValue<List<fish> >("f", out f);
                    IsolatedStorageSettings.ApplicationSettings.TryGetValue<player>("p", out p);
                    IsolatedStorageSettings.ApplicationSettings.TryGetValue<List<ikra> >("i", out ikr);
                    IsolatedStorageSettings.ApplicationSettings.TryGetValue<List<korm> >("k", out k);
                    p_dam = Convert.ToString(p.oruzie);
                    // A reloadkorm of 0 makes korm ready on the first gameplay update.
                    p.reloadkorm = 0;
                }
            }//if (IsolatedStorageSettings.ApplicationSettings.Contains
            step = 1;
        }//Load
        /// <summary>
        /// Saves on any exit; a running level is stored as it stands.
        /// </summary>
        protected override void OnExiting(Object sender, EventArgs args)//выход
        {
            Save(true);
            base.OnExiting(sender, args);
        }

    }
}

/*
 * Draws the painter's floating panels and runs the modal editing loops that sit over the picture.
 * Show_W3, Show_W4 and Show_W5 draw each panel as a small icon when its state is 1, or opened when
 * its state is 2. The axis, stamp-location and adjustment methods each loop until a tap is
 * released on the confirm zone at the bottom right. On each pass they reload the picture from
 * Data[0] into the draw buffer, apply or overlay the pending change, test the stylus against
 * rectangles after Check_Zone, and present with Show_Screen. Value_Show and Value_RGB_Windows hand
 * their value back through the shared Rvalue field, and WriteToPainterScreen commits the buffer
 * back into Data[0].
 */
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace vspainter
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Draws the stamp panel. The icon shows when W3_Set is 1, outside zoom and fullscreen. The
		/// opened panel, with a highlight on the active stamp slot, shows when W3_Set is 2. A
		/// marker where the stamp will land is drawn whenever Stamp_used is above 0.
		/// </summary>
		private void Show_W3()
		{
			if ((W3_Set==1) && (Zoom_Windows_Nothing==0) && (fullscreen_mode==false))
				{
					VsGraph.VsSpriteAlphaChannel(GData[18],PPOS_Stamp_Min_X,PPOS_Stamp_Min_Y-squared_y);
				}
				
				// The marker sits at the chosen stamp point plus the Stamp_MX2/Stamp_MY2 offset.
				// It is clamped to width 240 and to height 320, or to 240 when squared_y is 80.
				// For example, Stamp_X 230 plus an offset of 20 gives 250, which is drawn at 240.
				Stamp_MX3=Stamp_X+Stamp_MX2;
				Stamp_MY3=Stamp_Y+Stamp_MY2;
				if (Stamp_MX3<0) {Stamp_MX3=0;}
				if (Stamp_MY3<0) {Stamp_MY3=0;}
				if (Stamp_MX3>240) {Stamp_MX3=240;}
				if ((squared_y==0)&&(Stamp_MY3>320)) {Stamp_MY3=320;}
				if ((squared_y==80)&&(Stamp_MY3>240)) {Stamp_MY3=240;}
				
				if (Stamp_used>0)
					{
						// Three crosshairs with arms of 8, 4 and 2 pixels are drawn largest first,
						// so each smaller one stays visible on top. Show_Stamp_Select_Location
						// draws the same marker.
						VsGraph.VsDrawLine(Stamp_MX3-8,Stamp_MY3,Stamp_MX3+8,Stamp_MY3,63488);
						VsGraph.VsDrawLine(Stamp_MX3,Stamp_MY3-8,Stamp_MX3,Stamp_MY3+8,63488);

						VsGraph.VsDrawLine(Stamp_MX3-4,Stamp_MY3,Stamp_MX3+4,Stamp_MY3,31);
						VsGraph.VsDrawLine(Stamp_MX3,Stamp_MY3-4,Stamp_MX3,Stamp_MY3+4,31);

						VsGraph.VsDrawLine(Stamp_MX3-2,Stamp_MY3,Stamp_MX3+2,Stamp_MY3,63428);
						VsGraph.VsDrawLine(Stamp_MX3,Stamp_MY3-2,Stamp_MX3,Stamp_MY3+2,63428);
					}
				
				if ((W3_Set==2) && (Zoom_Windows_Nothing==0))
				{
					VsGraph.VsSpriteAlphaChannel(GData[17],W3_Windows_X-1,W3_Windows_Y-1);

					// Stamp_used 1 to 6 picks a slot in two rows of three. Columns sit at offsets
					// 6, 21 and 37 and rows at 40 and 66. Any other value draws no highlight.
					if (Stamp_used==1) VsGraph.VsSpriteAlphaChannel(GData[4],W3_Windows_X+6,W3_Windows_Y+40);
					if (Stamp_used==2) VsGraph.VsSpriteAlphaChannel(GData[4],W3_Windows_X+21,W3_Windows_Y+40);
					if (Stamp_used==3) VsGraph.VsSpriteAlphaChannel(GData[4],W3_Windows_X+37,W3_Windows_Y+40);
					if (Stamp_used==4) VsGraph.VsSpriteAlphaChannel(GData[4],W3_Windows_X+6,W3_Windows_Y+66);
					if (Stamp_used==5) VsGraph.VsSpriteAlphaChannel(GData[4],W3_Windows_X+21,W3_Windows_Y+66);
					if (Stamp_used==6) VsGraph.VsSpriteAlphaChannel(GData[4],W3_Windows_X+37,W3_Windows_Y+66);
				}
		}

		/// <summary>
		/// The icon needs W4_Set 1 and fullscreen off. The opened panel needs W4_Set 2 and ignores
		/// fullscreen_mode.
		/// </summary>
		private void Show_W4()
		{
				if ((W4_Set==1) && (Zoom_Windows_Nothing==0) && (fullscreen_mode==false))
				{
					VsGraph.VsSpriteAlphaChannel(GData[20],PPOS_Pal_Min_X,PPOS_Pal_Min_Y-squared_y);
				}

				if ((W4_Set==2) && (Zoom_Windows_Nothing==0))
				{
					VsGraph.VsSpriteAlphaChannel(GData[15],W4_Windows_X-1,W4_Windows_Y-1);
				}
		}

		/// <summary>
		/// In its opened form the colour panel marks the selected Palette_Win tab, fills a swatch
		/// with Pickup_color and prints its three channel values.
		/// </summary>
		private void Show_W5()
		{
				if ((W5_Set==1) && (Zoom_Windows_Nothing==0) && (fullscreen_mode==false))
				{
					VsGraph.VsSpriteAlphaChannel(GData[19],PPOS_Color_Min_X,PPOS_Color_Min_Y-squared_y);
				}

				if ((W5_Set==2) && (Zoom_Windows_Nothing==0))
				{
					VsGraph.VsSpriteAlphaChannel(GData[16],W5_Windows_X-1,W5_Windows_Y-1);

					if (Palette_Win==0) VsGraph.VsSpriteAlphaChannel(GData[4],W5_Windows_X+5,W5_Windows_Y+27);
					if (Palette_Win==1) VsGraph.VsSpriteAlphaChannel(GData[4],W5_Windows_X+20,W5_Windows_Y+27);
					if (Palette_Win==2) VsGraph.VsSpriteAlphaChannel(GData[4],W5_Windows_X+36,W5_Windows_Y+27);

					// Fills a 12 by 22 pixel swatch one pixel at a time.
					for (int i=0; i<22; i++)
					{
						for (int n=0; n<12; n++)
						{
							VsGraph.VsPutPixel(W5_Windows_X+53+n,W5_Windows_Y+18+i,Pickup_color);
						}
					}

					// Pickup_color is split as 16-bit 5-6-5 colour. The top five bits give RV1.
					// Bits 5 to 10 give a value from 0 to 63, which is halved into RV2. The low
					// five bits give RV3. Each value ends in the range 0 to 31.
					RC1=Pickup_color;
					RV1=RC1>>11; RC1=RC1%2048;
					RV2=RC1>>5; RV2=RC1%32; RC1=RC1%2048;
					RV2=RC1>>5; RV3=RC1%32; RV2=RV2/2;
					// Scaling by 825/100 spreads 0 to 31 over 0 to 255, so 31 gives 255 and 16
					// gives 132. The three rows are printed 14 pixels apart.
					Value_RGB_number(W5_Windows_X,W5_Windows_Y,RV1*825/100);
					Value_RGB_number(W5_Windows_X,W5_Windows_Y+14,RV2*825/100);
					Value_RGB_number(W5_Windows_X,W5_Windows_Y+28,RV3*825/100);
				}
		}

		/// <summary>
		/// Lets the user drag a vertical axis. While the stylus is down outside the confirm zone,
		/// Axis_X follows mx, and lifting it inside the zone ends the loop. The horizontal axis is
		/// drawn thin as a reference and the vertical one three pixels wide.
		/// </summary>
		private void Show_Axis_Select_ZoneX()
		{
				bool b_axis=true;

				while (b_axis==true)
				{
					// Reloading the picture on each pass erases the previous pass's lines before
					// the new ones are drawn.
					VsGraph.VsRawToBuffer(Data[0]);

					VsGraph.VsDrawLine(0,Axis_Y,240,Axis_Y,31);
					VsGraph.VsDrawLine(Axis_X-1,0,Axis_X-1,320,63488);
					VsGraph.VsDrawLine(Axis_X,0,Axis_X,320,63488);
					VsGraph.VsDrawLine(Axis_X+1,0,Axis_X+1,320,63488);

					// The confirm zone is raised by squared_y, like every control in these loops.
					x1=202; y1=290-squared_y; x2=239; y2=319-squared_y;
					Check_Zone(x1,y1,x2,y2);
					if (i_exit==0)
					{
						if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
						{
							if (mouseoff==true) {b_axis=false;}
						}
						else if (b_axis==true)
						{
							if (mouseoff==false){Axis_X=mx;}
						}
					}
					
					VsGraph.VsSpriteAlphaChannel(GData[13],200,298-squared_y);

					Show_Screen();
				}
		}

		/// <summary>
		/// Works like Show_Axis_Select_ZoneX with the roles swapped: Axis_Y follows my and the
		/// horizontal line is the thick one.
		/// </summary>
		private void Show_Axis_Select_ZoneY()
		{
				bool b_axis=true;

				while (b_axis==true)
				{
					VsGraph.VsRawToBuffer(Data[0]);

					VsGraph.VsDrawLine(Axis_X,0,Axis_X,320,31);
					VsGraph.VsDrawLine(0,Axis_Y-1,240,Axis_Y-1,63488);
					VsGraph.VsDrawLine(0,Axis_Y,240,Axis_Y,63488);
					VsGraph.VsDrawLine(0,Axis_Y+1,240,Axis_Y+1,63488);

					x1=202; y1=290-squared_y; x2=239; y2=319-squared_y;
					Check_Zone(x1,y1,x2,y2);
					if (i_exit==0)
					{
						if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
						{
							if (mouseoff==true) {b_axis=false;}
						}
						else if (b_axis==true)
						{
							if (mouseoff==false){Axis_Y=my;}
						}
					}
					
					VsGraph.VsSpriteAlphaChannel(GData[13],200,300-squared_y);

					Show_Screen();
				}
		}

		/// <summary>
		/// Pressing outside the confirm zone moves Stamp_X/Stamp_Y and Stamp_MX/Stamp_MY to the
		/// stylus and resets Stamp_Count to 0.
		/// </summary>
		private void Show_Stamp_Select_Location()
		{
				bool b_axis=true;

				while (b_axis==true)
				{
					VsGraph.VsRawToBuffer(Data[0]);

					x1=202; y1=290-squared_y; x2=239; y2=319-squared_y;
					Check_Zone(x1,y1,x2,y2);
					if (i_exit==0)
					{
						if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
						{
							if (mouseoff==true) 
							{ 
								// This capture happens before the pass draws its crosshair and
								// button, so Savej[5] holds the picture without the marker.
								VsGraph.VsCaptureBuffer(Savej[5]);
								b_axis=false;
							}
						}
						else if (b_axis==true)
						{
							if (mouseoff==false){Stamp_X=mx; Stamp_Y=my; Stamp_MX=mx; Stamp_MY=my; Stamp_Count=0;}
						}
					}

					VsGraph.VsDrawLine(Stamp_X-8,Stamp_Y,Stamp_X+8,Stamp_Y,63488);
					VsGraph.VsDrawLine(Stamp_X,Stamp_Y-8,Stamp_X,Stamp_Y+8,63488);

					VsGraph.VsDrawLine(Stamp_X-4,Stamp_Y,Stamp_X+4,Stamp_Y,31);
					VsGraph.VsDrawLine(Stamp_X,Stamp_Y-4,Stamp_X,Stamp_Y+4,31);

					VsGraph.VsDrawLine(Stamp_X-2,Stamp_Y,Stamp_X+2,Stamp_Y,63428);
					VsGraph.VsDrawLine(Stamp_X,Stamp_Y-2,Stamp_X,Stamp_Y+2,63428);
					
					VsGraph.VsSpriteAlphaChannel(GData[13],200,298-squared_y);

					Show_Screen();
				}
		}

		/// <summary>
		/// Prints rv as three decimal digits from the Fonts sprites, 6 pixels apart at x+26, y+41.
		/// For example, 255 prints as 2, 5, 5. Values from 0 to 999 give each place a digit from 0
		/// to 9.
		/// </summary>
		private void Value_RGB_number(int x,int y,int rv)
		{
				 
				x1=x+26;
				y1=y+41;
				num1=rv/100;
				num2=(rv-(num1*100))/10;
				num3=rv-((num1*100)+(num2*10));

				for (int i=0; i<3; i++)
				{
					if (i==0) number=num1;
					if (i==1) number=num2;
					if (i==2) number=num3;
					VsGraph.VsSpriteAlphaChannel(Fonts[number],x1+(i*6),y1);
				}
		}

		/// <summary>
		/// Handles the minus and plus buttons of a colour value limited to 0 to 31. The result
		/// comes back in Rvalue, because rv is a copy. usc counts the frames a button is held. The
		/// first frame steps once, then nothing happens until the count passes 100, after which it
		/// steps every frame. Releasing resets usc and moves mx/my to -1, so the same tap is not
		/// read again. Touching either button sets W5_Windows_jump to 1.
		/// </summary>
		private void Value_RGB_Windows(int x,int y,int rv)
		{
				x1=x+16; y1=y+44; x2=x+27; y2=y+56;
				Check_Zone(x1,y1,x2,y2);
					if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
						{
							usc++;
							if (usc==1) {rv=rv-1; if (rv<0) {rv=0;}}
							if (usc>100) {rv=rv-1; if (rv<0) {rv=0;}}
							
						if (mouseoff==true) {usc=0;mx=-1;my=-1;}

						W5_Windows_jump=1;
						}
					
						x1=x+54; y1=y+44; x2=x+66; y2=y+56;
						Check_Zone(x1,y1,x2,y2);
						if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
						{
							usc++;
							if (usc==1) {rv=rv+1; if (rv>31) {rv=31;}}
							if (usc>100) {rv=rv+1; if (rv>31) {rv=31;}}
							
						if (mouseoff==true) {usc=0;mx=-1;my=-1;}

						W5_Windows_jump=1;
						}
						Rvalue=rv;
		}

		/// <summary>
		/// Draws a slider from 0 to 63 with minus and plus buttons and leaves the value in Rvalue.
		/// Callers read Rvalue right away, because the next call overwrites it.
		/// </summary>
		private void Value_Show(int x ,int y,int rv)
		{
				x1=x+22; y1=y+0-squared_y;
				x2=x+69; y2=y+23-squared_y;
				Check_Zone(x1,y1,x2,y2);
					if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
					{
						// The 47-pixel track is mapped by 1000/719. A tap 24 pixels in gives 33.
						// The right end, 47, gives 65, which is clamped to 63.
						rv=(mx-x-22)*1000/719;
						if (rv>63) rv=63;
						if (rv<0) rv=0;
						if (mouseoff==true) {mx=-1;my=-1;}
					}
				
				x1=x+0; y1=y+0-squared_y;
				x2=x+20; y2=y+23-squared_y;
				Check_Zone(x1,y1,x2,y2);
					if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
						{
							// Minus and plus share usc and use the same hold-to-repeat timing as
							// Value_RGB_Windows.
							usc++;
							if (usc==1) {rv=rv-1; if (rv<0) {rv=0;}}
							if (usc>100) {rv=rv-1; if (rv<0) {rv=0;}}
							
						if (mouseoff==true) {usc=0;mx=-1;my=-1;}
						}
					
						x1=x+71; y1=y+0-squared_y;
						x2=x+91; y2=y+23-squared_y;
						Check_Zone(x1,y1,x2,y2);
						if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
						{
							usc++;
							if (usc==1) {rv=rv+1; if (rv>63) {rv=63;}}
							if (usc>100) {rv=rv+1; if (rv>63) {rv=63;}}
							
						if (mouseoff==true) {usc=0;mx=-1;my=-1;}
						}

					VsGraph.VsSpriteAlphaChannel(GData[21],x-1,y+2-squared_y);

					// Starting the loop at 1 draws only the tens and units digits, 8 pixels apart,
					// which is enough for 0 to 63. For example, 7 prints as 0 and 7.
					x1=x+22; y1=y+04-squared_y;
					num1=rv/100;
					num2=(rv-(num1*100))/10;
					num3=rv-((num1*100)+(num2*10));

					for (int i=1; i<3; i++)
					{
						if (i==0) number=num1;
						if (i==1) number=num2;
						if (i==2) number=num3;
						VsGraph.VsSpriteAlphaChannel(Fonts[number],x1+(i*8),y1);
					}

					Rvalue=rv;
		}

		/// <summary>
		/// Modal brightness editor. On each pass the effect is applied to a fresh copy of Data[0],
		/// so adjustments never stack from frame to frame.
		/// </summary>
		private void Show_Adjust_Lightning()
		{
				int val=0+31;
				bool b=true;
				
				while (b==true)
				{
					VsGraph.VsRawToBuffer(Data[0]);
					
					// 31 is neutral. Values from 32 to 63 brighten by 0..31, and values from 0 to
					// 30 darken by 32 down to 2.
					if (val>31) {VsGraph.VsScreenBrightness(val-32);}
					if (val<31) {VsGraph.VsScreenDarkness(32-val);}

					x1=202;y1=290-squared_y;x2=239;y2=319-squared_y;
					Check_Zone(x1,y1,x2,y2);
						// Confirm copies the adjusted buffer into Data[0] and sets SaveChange.
						// This runs before the panel sprites are drawn, so the sprites are not
						// written into the picture.
						if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2) && (mouseoff==true))
						{
							WriteToPainterScreen();
							SaveChange=1;
							b=false;
						}
					
					x1=162;y1=303-squared_y;x2=195;y2=319-squared_y;
					Check_Zone(x1,y1,x2,y2);
						// Cancel leaves the loop without writing, so Data[0] keeps the unadjusted
						// picture.
						if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2) && (mouseoff==true))
						{
							b=false;
						}
					
					VsGraph.VsSpriteAlphaChannel(GData[30],192,253-squared_y);

					x1=192;y1=303-squared_y-50;x2=192+48;y2=310-squared_y-30;
					Check_Zone(x1,y1,x2,y2);
						// The GData[30] button returns the slider to the neutral value 31.
						if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2) && (mouseoff==true))
						{
								val=31;
						}

					VsGraph.VsSpriteAlphaChannel(GData[22],1,271-squared_y);
					Value_Show(14,282,val);
					// A changed slider value takes effect on the next pass.
					val=Rvalue;
					
					VsGraph.VsSpriteAlphaChannel(GData[13],200,300-squared_y);
					VsGraph.VsSpriteAlphaChannel(GData[14],160,301-squared_y);

					Show_Screen();
				}
		}

		/// <summary>
		/// Same loop as Show_Adjust_Lightning, but val drives the contrast call instead.
		/// </summary>
		private void Show_Adjust_Contrast()
		{
				int val=0+31;
				bool b=true;
				
				while (b==true)
				{
					VsGraph.VsRawToBuffer(Data[0]);
					
					// The contrast change is (val-32)*8, which runs from -256 at 0 to +248 at 63.
					// At 31 nothing changes.
					if (val>31) {VsGraph.VsScreenConstrastAdd((val-32)*8);}
					if (val<31) {VsGraph.VsScreenConstrastAdd(-((32-val)*8));}

					x1=202;y1=290-squared_y;x2=239;y2=319-squared_y;
					Check_Zone(x1,y1,x2,y2);
						if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2) && (mouseoff==true))
						{
							WriteToPainterScreen();
							SaveChange=1;
							b=false;
						}
					
					x1=162;y1=303-squared_y;x2=195;y2=319-squared_y;
					Check_Zone(x1,y1,x2,y2);
						if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2) && (mouseoff==true))
						{
							b=false;
						}
					
					VsGraph.VsSpriteAlphaChannel(GData[30],192,253-squared_y);

					x1=192;y1=303-squared_y-50;x2=192+48;y2=310-squared_y-30;
					Check_Zone(x1,y1,x2,y2);
						if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2) && (mouseoff==true))
						{
								val=31;
						}

					VsGraph.VsSpriteAlphaChannel(GData[23],1,271-squared_y);
					Value_Show(14,282,val);
					val=Rvalue;
					
					VsGraph.VsSpriteAlphaChannel(GData[13],200,300-squared_y);
					VsGraph.VsSpriteAlphaChannel(GData[14],160,301-squared_y);

					Show_Screen();
				}
		}

		/// <summary>
		/// Per-channel version of the brightness editor. RGB1, RGB2 and RGB3 each run from 0 to 63
		/// with 31 as neutral, and each is applied to its own channel of the reloaded picture.
		/// </summary>
		private void Show_Adjust_RGB()
		{
				int RGB1=0+31;
				int RGB2=0+31;
				int RGB3=0+31;

				bool b=true;
				
				while (b==true)
				{
					VsGraph.VsRawToBuffer(Data[0]);

					if (RGB1>31) {VsGraph.VsScreenBrightnessRGB(RGB1-32,0,0);}
					if (RGB1<31) {VsGraph.VsScreenDarknessRGB(32-RGB1,0,0);}
					if (RGB2>31) {VsGraph.VsScreenBrightnessRGB(0,RGB2-32,0);}
					if (RGB2<31) {VsGraph.VsScreenDarknessRGB(0,32-RGB2,0);}
					if (RGB3>31) {VsGraph.VsScreenBrightnessRGB(0,0,RGB3-32);}
					if (RGB3<31) {VsGraph.VsScreenDarknessRGB(0,0,32-RGB3);}

					x1=202;y1=290-squared_y;x2=239;y2=319-squared_y;
					Check_Zone(x1,y1,x2,y2);
						if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2) && (mouseoff==true))
						{
							WriteToPainterScreen();
							SaveChange=1;
							b=false;
						}
					
					x1=162;y1=303-squared_y;x2=195;y2=319-squared_y;
					Check_Zone(x1,y1,x2,y2);
						if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2) && (mouseoff==true))
						{
							b=false;
						}
					
					VsGraph.VsSpriteAlphaChannel(GData[30],192,253-squared_y);

					x1=192;y1=303-squared_y-50;x2=192+48;y2=310-squared_y-30;
					Check_Zone(x1,y1,x2,y2);
						if ((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2) && (mouseoff==true))
						{
								RGB1=31;
								RGB2=31;
								RGB3=31;
						}

					VsGraph.VsSpriteAlphaChannel(GData[25],1,221-squared_y);
					// The three sliders sit 25 pixels apart. Each value is read back from Rvalue
					// before the next Value_Show call replaces it.
					Value_Show(14,232,RGB1);
					RGB1=Rvalue;
					VsGraph.VsSpriteAlphaChannel(GData[26],1,246-squared_y);
					Value_Show(14,257,RGB2);
					RGB2=Rvalue;
					VsGraph.VsSpriteAlphaChannel(GData[27],1,271-squared_y);
					Value_Show(14,282,RGB3);
					RGB3=Rvalue;
					
					VsGraph.VsSpriteAlphaChannel(GData[13],200,300-squared_y);
					VsGraph.VsSpriteAlphaChannel(GData[14],160,301-squared_y);

					Show_Screen();
				}
		}

		/// <summary>
		/// Makes the current buffer the new base picture that the editing loops reload on each
		/// pass.
		/// </summary>
		private void WriteToPainterScreen()
		{
			VsGraph.VsCaptureBuffer(Data[0]);
		}

		/// <summary>
		/// Shows the JPEG and lets the user cycle its rotation through 0, 90, 180 and 270 degrees
		/// until the exit button is tapped. The chosen angle is left in rotateJ, and the image is
		/// freed on exit.
		/// </summary>
		public void LoadRotation(string filejpg)
		{
				bool Exit_rotate=false;
				int NRotate=0;
				rotateJ=0;

				/* screensave memory */
				mx=-1; my=-2;
				// For 0 and 180 degrees the loader gets 240 as its third argument and -1 as its
				// fourth. For 90 and 270 those two arguments swap.
				Savej[1]=VsGraph.VsLoadJpeg(filejpg,0,240,-1,0);
				VsGraph.VsSprite(Savej[1],0,0);

				// mx/my were moved off-screen just before this, so a stale tap cannot hit a button
				// on the first pass.
				while (Exit_rotate==false)
				{
				VsGraph.VsFillScreen(0);
				VsGraph.VsSprite(Savej[1],0,0);
					// i_stylet is 0 while the stylus is up and becomes 2 on the next press.
					if (mouseb==false) { i_stylet=0; }
					if ((i_stylet==0) && (mouseb==true)) { i_stylet=2; }
				
				x1=50; y1=0; x2=50+90; y2=0+50;
				// A button acts only on a release without movement. Resetting mx/my afterwards
				// keeps one tap from acting twice.
				if ((mousemove==false)&&(mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2) && (mouseoff==true))
					{
						mx=-1; my=-1;
						// NRotate wraps from 3 back to 0. The old image is freed before each
						// reload, so only one copy is held at a time.
						NRotate++; if (NRotate>3){NRotate=0;}
						VsGraph.VsFreeData(Savej[1]);
						switch(NRotate)
						{
							case 0: /* R0 */
								Savej[1]=VsGraph.VsLoadJpeg(filejpg,0,240,-1,0);
								rotateJ=0;
								break;
							case 1: /* R90 */
								Savej[1]=VsGraph.VsLoadJpeg(filejpg,0,-1,240,90);
								rotateJ=90;
								break;
							case 2: /* R180 */
								Savej[1]=VsGraph.VsLoadJpeg(filejpg,0,240,-1,180);
								rotateJ=180;
								break;
							case 3: /* R270 */
								Savej[1]=VsGraph.VsLoadJpeg(filejpg,0,-1,240,270);
								rotateJ=270;
								
								break;
						}
					}
				VsGraph.VsSpriteAlphaChannel(GData[32],50,0);

				x1=170; y1=0; x2=170+50; y2=0+50;
				if ((mousemove==false)&&(mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2) && (mouseoff==true))
					{
						mx=-1; my=-1;
						Exit_rotate=true;
						VsGraph.VsFreeData(Savej[1]);
					}

				// DoEvents lets the stylus handlers update mx, my and the mouse flags while this
				// loop runs.
				Application.DoEvents();
				Vs2buffer();
				}
		}
	}
}

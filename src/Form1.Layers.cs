/*
 * Draws the per-frame interface layer of the main form and handles the device housekeeping around
 * it. Show_Layers paints the toolbar, palette, brush panel and hover highlights into the VsGraph
 * buffer. Most positions shift up by squared_y and the palette by ColorScroll, and the same method
 * derives Current_color from the palette index. Form1_Load sets up a borderless full-screen form,
 * loads the data file from the program folder, opens the display and hands control to MainLoop.
 * Timers refresh the battery flags that drive Show_Layers' blinking warning and the frame rate,
 * and a five-slot ring of captures in Undo backs VspainterUndo and Call_Undo. Show_Zoom_Zone
 * hit-tests the zoom window's buttons, preview and title bar against mx and my, and moves the
 * window while it is dragged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using System.Reflection;


namespace vspainter
{
/// <summary>
/// Description résumée de Form1.
/// </summary>
/// 



	public partial class Form1 : System.Windows.Forms.Form 
	{

	void ZoomApparition()
	{
	}










/// <summary>
/// Draws one frame of the interface over the canvas. Everything from the toolbar to the battery
/// warning runs only when fullscreen_mode is false, including the Current_color update, so in
/// fullscreen this method draws at most the focus sprite and the fullscreen button. A button is
/// drawn once, then again with the lightning variant at the same spot when its over flag is set,
/// which gives the hover highlight.
/// </summary>
void Show_Layers()	//Affichage des différents éléments
{
	
	int	r; 
	int	v;
	int	b=0;
	int	c=0;
	int	e=0;


	// The focus sprite is drawn whatever the display mode.
	if(onfocus==true){VsGraph.VsSpriteAlphaChannel(Brush[83],0,130);}


	if(fullscreen_mode==false)
	{

	VsGraph.VsSpriteAlphaChannel(Data[3],0,283-squared_y);	//Left button zone
	VsGraph.VsSpriteAlphaChannel(Data[4],210,283-squared_y);  //Right button zone
	VsGraph.VsSpriteAlphaChannel(Data[5],66,298-squared_y);	//Exit button zone


	// Only at exactly ColorScroll 94 is the open-palette sprite drawn. Any other value draws the
	// current-colour tab and, for Palette_Win 1 or 2, the matching palette grid.
	if(ColorScroll==94)
	{
	VsGraph.VsSpriteAlphaChannel(GData[5],(166),(137-ColorScroll));	//Palette Open
	}
	else
	{
	VsGraph.VsSpriteAlphaChannel(Brush[72],(166),(25-ColorScroll));	//Color Current


	if(Palette_Win==1) {VsGraph.VsSprite(GData[28],174,46-ColorScroll);}	//Palette HSV
	if(Palette_Win==2) {VsGraph.VsSprite(GData[29],174,46-ColorScroll);}	//Palette RVB
	}

	VsGraph.VsSpriteAlphaChannel(GData[31],(179),(303-squared_y));	//Scroll Current


	// The brush scroll works the same way: SpecialScroll 104 draws GData[8] and any other value
	// draws Brush[75]. Both slide right with SpecialScroll.
	if(SpecialScroll==104)
	{
	VsGraph.VsSpriteAlphaChannel(GData[8],(115+SpecialScroll),(170-squared_y)); //Scroll Brush Open
	}
	else
	{
	VsGraph.VsSpriteAlphaChannel(Brush[75],(115+SpecialScroll),(170-squared_y));
	}
	// The preview sprite is picked by offset, so CurrentSpecialBrush 0 draws Brush[55] and 3 draws
	// Brush[58].
	VsGraph.VsSprite(Brush[55+CurrentSpecialBrush],(120+SpecialScroll),(212-squared_y));	//teste brush



	VsGraph.VsSpriteAlphaChannel(Data[18],119,292-squared_y);	//Save zone From block up

		if(dropover==true)
		{VsGraph.VsSpriteAlphaLightning(Data[18],(118),292-squared_y);}
	

	// When sfdm equals this fixed string, the export sprite goes through the transparent variant
	// and gets no hover highlight. Otherwise it is drawn normally and lit when exportover is set.
	if(sfdm=="Ajfapoingzpaour2noufsS")
	{VsGraph.VsSpriteAlphaChannelTransparent(GData[10],(148),(303-squared_y),128);}
	else
	{VsGraph.VsSpriteAlphaChannel(GData[10],(148),(303-squared_y));
		if(exportover==true)
		{
		VsGraph.VsSpriteAlphaLightning(GData[10],(148),(303-squared_y));
		}}


	VsGraph.VsSpriteAlphaChannel(Brush[82],(178),(285-squared_y)); // undo rouge
		if(fillover==true)
		{
		VsGraph.VsSpriteAlphaLightning(Brush[82],(178),285-squared_y);
		}

	VsGraph.VsSpriteAlphaChannel(Brush[81],(196),(285-squared_y)); // changement undo néant
		if(helpover==true)
		{
		VsGraph.VsSpriteAlphaLightning(Brush[81],(196),(285-squared_y));
		}


	if(active_send_internet==1)
	{
	VsGraph.VsSpriteAlphaChannel(Brush[79],178,301-squared_y); // envoi internet
		if(sendover==true)
		{
		VsGraph.VsSpriteAlphaLightning(Brush[79],178,301-squared_y);
		}
	}


	if(loadjpeg==true)
	{
	VsGraph.VsSpriteAlphaChannel(GData[9],(148),(287-squared_y)); // load jpeg
		if(importover==true)
		{
		VsGraph.VsSpriteAlphaLightning(GData[9],(148),(287-squared_y));
		}
	}

	

	VsGraph.VsSpriteAlphaChannel(Brush[71],(0),(0));		//Fond noir pour toolbar



	
	// When CurrentBrush is 32, a marker is drawn on the special brush panel and slides with
	// SpecialScroll.
	if(CurrentBrush==32) {VsGraph.VsSpriteAlphaChannel(Brush[77],(118+SpecialScroll),(185-squared_y));}


	// Each palette index maps to a fixed RGB triple packed as 16-bit 5-6-5: red in the top 5 bits,
	// green in the middle 6, blue in the low 5. Red 255,0,0 gives 31*2048 = 63488, and 0,173,245
	// gives 30 + 43*32 = 1406. Index 6 takes the colour picked from the canvas.
	switch(CurrentColor)	{
	case 0:
	r=0; v=0; b=0;
	Current_color = b/8+v/4*32+r*2048;
	break;

	case 1:
	r=0; v=173; b=245;
	Current_color = b/8+v/4*32+r/8*2048;
	break;

	case 2:
	r=255; v=0; b=0;
	Current_color = b/8+v/4*32+r/8*2048;
	break;

	case 3:
	r=224; v=108; b=170;
	Current_color = b/8+v/4*32+r/8*2048;
	break;

	case 4:
	r=232; v=144; b=0;
	Current_color = b/8+v/4*32+r/8*2048;
	break;

	case 5:
	r=127; v=127; b=127;
	Current_color = b/8+v/4*32+r/8*2048;
	break;

	case 6:
	// Index 6 copies Pickup_color as it is, already packed, with no conversion.
	Current_color = Pickup_color;
	break;

	case 7:
	r=95; v=183; b=114;
	Current_color = b/8+v/4*32+r/8*2048;
	break;

	case 8:
	r=225; v=246; b=138;
	Current_color = b/8+v/4*32+r/8*2048;
	break;

	case 9:
	r=191; v=191; b=191;
	Current_color = b/8+v/4*32+r/8*2048;
	break;

	case 10:
	r=255; v=255; b=255;
	Current_color = b/8+v/4*32+r/8*2048;
	break;
	}
	//------------------------------Affiche Couleur Courante
	{
	// Eight rows of 18 pixels, x 192 to 209 and y 142 to 149 shifted up by ColorScroll, fill the
	// swatch with Pickup_color rather than Current_color. The variable b is reused as the counter,
	// since its colour value is no longer needed.
	for(b=1;b<19;b++) {VsGraph.VsPutPixel(191+b ,142-ColorScroll, Pickup_color);}
	}
	{
	for(b=1;b<19;b++) {VsGraph.VsPutPixel(191+b ,143-ColorScroll, Pickup_color);}
	}
	{
	for(b=1;b<19;b++) {VsGraph.VsPutPixel(191+b ,144-ColorScroll, Pickup_color);}
	}
	{
	for(b=1;b<19;b++) {VsGraph.VsPutPixel(191+b ,145-ColorScroll, Pickup_color);}
	}
	{
	for(b=1;b<19;b++) {VsGraph.VsPutPixel(191+b ,146-ColorScroll, Pickup_color);}
	}
	{
	for(b=1;b<19;b++) {VsGraph.VsPutPixel(191+b ,147-ColorScroll, Pickup_color);}
	}
	{
	for(b=1;b<19;b++) {VsGraph.VsPutPixel(191+b ,148-ColorScroll, Pickup_color);}
	}
	{
	for(b=1;b<19;b++) {VsGraph.VsPutPixel(191+b ,149-ColorScroll, Pickup_color);}
	}
	//--------------------------------------Curseur Couleur
	c=-1;
	// c and e nudge the cursor from its tx1/ty1 anchor. Colour cursors sit 1 left and 4 down, so
	// index 2 lands at tx1[2]-1, ty1[2]+4. Index 6 uses another sprite at slot 3's x and follows
	// ColorScroll, and indices 7 to 10 use slots 24 to 27.
	e=4;
	if(CurrentColor==0) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[0]+c),(ty1[0]+e));}
	if(CurrentColor==1) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[1]+c),(ty1[1]+e));}
	if(CurrentColor==2) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[2]+c),(ty1[2]+e));}
	if(CurrentColor==3) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[3]+c),(ty1[3]+e));}
	if(CurrentColor==4) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[4]+c),(ty1[4]+e));}
	if(CurrentColor==5) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[5]+c),(ty1[5]+e));}
	if(CurrentColor==6) {VsGraph.VsSpriteAlphaChannel(Brush[77],(tx1[3]),(ty1[3]+118-ColorScroll));}

	if(CurrentColor==7) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[24]+c),(ty1[24]+e));}
	if(CurrentColor==8) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[25]+c),(ty1[25]+e));}
	if(CurrentColor==9) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[26]+c),(ty1[26]+e));}
	if(CurrentColor==10) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[27]+c),(ty1[27]+e));}

	//--------------------------------------Curseur Brush	
	c=-1;
	// Brush cursors subtract c, so they sit 1 right and 5 down. Brushes 1 to 5 use slots 6 to 10
	// and 6 to 10 use slots 12 to 16. Brush 11 uses slot 11, and 12 to 17 use slots 17, 20, 22,
	// 21, 23 and 18. Any other value draws no cursor.
	e=5;
	if(CurrentBrush==1) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[6]-c),(ty1[6]+e));}
	if(CurrentBrush==2) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[7]-c),(ty1[7]+e));}
	if(CurrentBrush==3) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[8]-c),(ty1[8]+e));}
	if(CurrentBrush==4) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[9]-c),(ty1[9]+e));}
	if(CurrentBrush==5) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[10]-c),(ty1[10]+e));}
	if(CurrentBrush==6) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[12]-c),(ty1[12]+e));}
	if(CurrentBrush==7) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[13]-c),(ty1[13]+e));}
	if(CurrentBrush==8) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[14]-c),(ty1[14]+e));}
	if(CurrentBrush==9) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[15]-c),(ty1[15]+e));}
	if(CurrentBrush==10) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[16]-c),(ty1[16]+e));}
	if(CurrentBrush==11) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[11]-c),(ty1[11]+e));}
	if(CurrentBrush==12) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[17]-c),(ty1[17]+e));}
	if(CurrentBrush==13) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[20]-c),(ty1[20]+e));}
	if(CurrentBrush==14) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[22]-c),(ty1[22]+e));}
	if(CurrentBrush==15) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[21]-c),(ty1[21]+e));}
	if(CurrentBrush==16) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[23]-c),(ty1[23]+e));}
	if(CurrentBrush==17) {VsGraph.VsSpriteAlphaChannel(Brush[76],(tx1[18]-c),(ty1[18]+e));}
	//----------------------
	Show_Numbers(CurrentPage,70,(287-squared_y));
	// A separator sprite sits between the CurrentPage number on its left and the TotalPage number
	// on its right.
	VsGraph.VsSpriteAlphaChannel(Fonts[10],85,(287-squared_y));
	Show_Numbers(TotalPage,90,(287-squared_y));


	if(exitover==true)
	{
	VsGraph.VsSpriteAlphaLightning(Data[5],(66),298-squared_y);
	}

	if(prevover==true)
	{
	VsGraph.VsSpriteAlphaLightning(Data[3],(0),283-squared_y);	
	}

	if(nextover==true)
	{
	VsGraph.VsSpriteAlphaLightning(Data[4],(210),283-squared_y);
	}


	//------------------------clignotant time
	Show_Numbers_Time(DateTime.Now.Hour,123,19);
	Show_Numbers_Time(DateTime.Now.Minute,137,19);
	//----------------------

	if(CheckZoneOn==true)	//Active Check Zone
	{
		// With CheckZoneOn set, all 191 stored zones, indices 0 to 190, are outlined through the
		// shared x1, y1, x2, y2 fields, which Show_Zoom_Zone also overwrites.
		for(b=0;b<=190;b++)
		{
		x1=CheckZoneX1[b];
		x2=CheckZoneX2[b];
		y1=CheckZoneY1[b];
		y2=CheckZoneY2[b];
		RectangleX(x1,y1,x2,y2);
		CheckZoneC=0;
		}
	}


				// Power_Blink counts frames. Every threshold crossed adds one more per frame, so a
				// lower battery blinks faster. The warning shows while the count is below 60, and
				// the count resets at 120. The step is 1 to 4 and changes as the level crosses a
				// threshold, so the count can step over 120: it resets at 120 or more.
				if(Power_Low==1)
				{
				// Example: at 15 percent, Power_Low_30 and Power_Low_20 are set, so the count
				// climbs by 2. The warning shows for 29 frames and hides for 31, a 60-frame cycle.
				// Below 5 percent the step is 4 and the cycle is 30 frames.
				if(Power_Low_30==1){Power_Blink=Power_Blink+1;}
				if(Power_Low_20==1){Power_Blink=Power_Blink+1;}
				if(Power_Low_10==1){Power_Blink=Power_Blink+1;}
				if(Power_Low_5==1){Power_Blink=Power_Blink+1;}
				//------------------Affiche Battery faible
				if(Power_Blink<60)
				{
				VsGraph.VsSpriteAlphaChannel(Data[12],(150),(275-squared_y));
				}
				if(Power_Blink>=120)
				{
				Power_Blink=0;
				}
				}
	}


	// In fullscreen the toggle moves from x 28 to x 202, and it is hidden while
	// Zoom_Windows_Nothing is non-zero.
	if(fullscreen_mode==false)
	{
	VsGraph.VsSpriteAlphaChannel(Data[19],28,288-squared_y);

		if(fullscreenover==true) {VsGraph.VsSpriteAlphaLightning(Data[19],28,288-squared_y);}
	}
	else
	{
		if(Zoom_Windows_Nothing==0)
		{
		VsGraph.VsSpriteAlphaChannel(Data[19],202,288-squared_y);

			if(fullscreenover==true) {VsGraph.VsSpriteAlphaLightning(Data[19],202,288-squared_y);}
		}
	}
}











	void ZoomDisparition()
	{
	}








void Check_Loaded()	//Check number of dot loaded
{
}
/// <summary>
/// Fills memory2 with total physical memory, memory3 with available physical memory and memory1
/// with the total free bytes on the volume holding chm. chm must already hold the program folder
/// set in Form1_Load.
/// </summary>
void Debug_Memory()	//Test free memory diskfree vm memory alocated, free to allocate
{
	ulong free_byte_user         = 0;
	ulong total_disk         = 0;
	ulong free_byte_all        = 0;
   	


		uint store_pages = 0;
	        uint ram_pages = 0;
	        uint page_size = 0;

  		MemoryStatus.GetSystemMemoryDivision(ref store_pages, ref ram_pages, ref page_size);


  		MemoryStatus.GlobalMemoryStatus(memStatus);

memory2 = memStatus.dwTotalPhys;
memory3 = memStatus.dwAvailPhys;



   	


   Folders.GetDiskFreeSpaceEx (chm, ref free_byte_user, ref total_disk, ref free_byte_all);
   // Convert.ToInt64 throws OverflowException if the ulong exceeds long.MaxValue.
   memory1=System.Convert.ToInt64(free_byte_all);

}
void Check_Loaded_Delete()	//Check number of dot loaded
{
}
/// <summary>
/// Runs every 100 ms from timer1_Tick. Each flag is 1 below its threshold, so the flags add up: at
/// 8 percent, Power_Low, _30, _20 and _10 are all set. If the status call does not return 1, the
/// flags keep their previous values. A reading of 255, the unknown-percentage value, sets none of
/// them.
/// </summary>
void Check_Power()
{
	if( PowerStatus.GetSystemPowerStatusEx( status, false ) == 1 )
	{
	if(status.BatteryLifePercent<30){Power_Low=1;} else {Power_Low=0;}

		if(status.BatteryLifePercent<30){Power_Low_30=1;} else {Power_Low_30=0;}
		if(status.BatteryLifePercent<20){Power_Low_20=1;} else {Power_Low_20=0;}
		if(status.BatteryLifePercent<10){Power_Low_10=1;} else {Power_Low_10=0;}
		if(status.BatteryLifePercent<5){Power_Low_5=1;} else {Power_Low_5=0;}
	}	
}

	/// <summary>
	/// Runs the whole program. chm must be set before alldata.vsd is loaded and before Debug_Memory
	/// reads it. When soft_Loaded is not 0 the display is never opened, yet VsCloseDisplay and
	/// Application.Exit still run.
	/// </summary>
	private void Form1_Load(object sender, System.EventArgs e)
	{
		// Set form to maximized on PocketPC and remove minimize/maximize
		// buttons
		this.ControlBox = false;
		// Remove Start/ok
		this.Menu = null;
		// Maximize form (thus using whole screen)
		this.WindowState = FormWindowState.Maximized;
		this.FormBorderStyle = FormBorderStyle.None;

		// Location gives the program's folder (CodeBase is a file:// URI here). The trailing
		// backslash lets data file names be appended directly.
		string		fn = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		fn=fn+"\\";
		chm=fn;
		VsGraph.VsLoadVsd(chm+"alldata.vsd");

		// MainLoop() runs until Exit is tapped. When it returns, the display is closed and the
		// application exits, so Form1_Load does not return to normal form use.
		if(soft_Loaded==0)
		{
		VsGraph.VsOpenDisplay(this,1,120);
		this.Focus();
		vbuf = VsGraph.GetBuffer();

		MainLoop();

		}
		VsGraph.VsCloseDisplay();
		Application.Exit();
	}


	private void timer1_Tick(object sender, System.EventArgs e)	//100ms
	{
	Check_Power();
	}


	private void timer3_Tick(object sender, System.EventArgs e)	//1000ms
	{
	// fps takes the count fps_c reached during the last second, then the counter restarts at zero.
	fps=fps_c;
	fps_c=0;
	}

	private void inputPanel1_EnabledChanged(object sender, System.EventArgs e)
	{
	}

	/// <summary>
	/// Copies the buffer to the screen only while the form has focus, so a frame drawn while
	/// unfocused is not shown.
	/// </summary>
	private void Vs2buffer()
	{
		if(this.Focused==true) {VsGraph.VsBufferToScreen();}
		if(this.Focused==false) {do {}while(this.Focused==true);}
	}
	/// <summary>
	/// Fills all five slots with the current image and clears the counters, so every undo from here
	/// returns this image until new snapshots replace it.
	/// </summary>
	private void VspainterUndoNochange()
	{
		VsGraph.VsCaptureBuffer(Undo[0]);
		VsGraph.VsCaptureBuffer(Undo[1]);
		VsGraph.VsCaptureBuffer(Undo[2]);
		VsGraph.VsCaptureBuffer(Undo[3]);
		VsGraph.VsCaptureBuffer(Undo[4]);

		undohistoc=0;
		undohisto=0;
		undohistot=0;
	}

	/// <summary>
	/// undohisto is the next slot to write, undohistot counts snapshots since the last reset, and
	/// undohistoc counts undo steps taken. If any undo was taken, the ring restarts at slot 0 with
	/// a count of 0, so images older than the new snapshot can no longer be reached.
	/// </summary>
	private void VspainterUndo()	//save new undo
	{
		if(undohistoc>0) {undohisto=0;undohistot=0;}	//Remettre du debut si assez d'undo

		if(undohisto==0) {VsGraph.VsCaptureBuffer(Undo[0]);}
		if(undohisto==1) {VsGraph.VsCaptureBuffer(Undo[1]);}
		if(undohisto==2) {VsGraph.VsCaptureBuffer(Undo[2]);}
		if(undohisto==3) {VsGraph.VsCaptureBuffer(Undo[3]);}
		if(undohisto==4) {VsGraph.VsCaptureBuffer(Undo[4]);}
		undohisto=undohisto+1;
		undohistot=undohistot+1;

		// After the save into slot 4, undohisto wraps to 0, so the next save overwrites slot 0,
		// the oldest image. undohistot keeps growing past 5.
		if(undohisto==5) {undohisto=0;}

		undohistoc=0;
	}
	/// <summary>
	/// Restores slot (undohisto - 1 - undohistoc) mod 5, so the newest snapshot comes first and
	/// then each older one. Example: after three saves undohisto is 3, so successive calls restore
	/// slots 2, 1 and 0.
	/// </summary>
	private void Call_Undo()	//call undo
	{

		///se souvenir du dernier dessin
		if(undohisto==0)
		{
		if(undohistoc==0) {VsGraph.VsRawToBuffer(Undo[4]);}
		if(undohistoc==1) {VsGraph.VsRawToBuffer(Undo[3]);}
		if(undohistoc==2) {VsGraph.VsRawToBuffer(Undo[2]);}
		if(undohistoc==3) {VsGraph.VsRawToBuffer(Undo[1]);}
		if(undohistoc==4) {VsGraph.VsRawToBuffer(Undo[0]);}
		}
		if(undohisto==1)
		{
		if(undohistoc==0) {VsGraph.VsRawToBuffer(Undo[0]);}
		if(undohistoc==1) {VsGraph.VsRawToBuffer(Undo[4]);}
		if(undohistoc==2)	{VsGraph.VsRawToBuffer(Undo[3]);}
		if(undohistoc==3)	{VsGraph.VsRawToBuffer(Undo[2]);}
		if(undohistoc==4)	{VsGraph.VsRawToBuffer(Undo[1]);}
		}
		if(undohisto==2)
		{
		if(undohistoc==0)	{VsGraph.VsRawToBuffer(Undo[1]);}
		if(undohistoc==1)	{VsGraph.VsRawToBuffer(Undo[0]);}
		if(undohistoc==2)	{VsGraph.VsRawToBuffer(Undo[4]);}
		if(undohistoc==3)	{VsGraph.VsRawToBuffer(Undo[3]);}
		if(undohistoc==4)	{VsGraph.VsRawToBuffer(Undo[2]);}
		}
		if(undohisto==3)
		{
		if(undohistoc==0)	{VsGraph.VsRawToBuffer(Undo[2]);}
		if(undohistoc==1)	{VsGraph.VsRawToBuffer(Undo[1]);}
		if(undohistoc==2)	{VsGraph.VsRawToBuffer(Undo[0]);}
		if(undohistoc==3)	{VsGraph.VsRawToBuffer(Undo[4]);}
		if(undohistoc==4)	{VsGraph.VsRawToBuffer(Undo[3]);}
		}
		if(undohisto==4)
		{
		if(undohistoc==0)	{VsGraph.VsRawToBuffer(Undo[3]);}
		if(undohistoc==1)	{VsGraph.VsRawToBuffer(Undo[2]);}
		if(undohistoc==2)	{VsGraph.VsRawToBuffer(Undo[1]);}
		if(undohistoc==3)	{VsGraph.VsRawToBuffer(Undo[0]);}
		if(undohistoc==4)	{VsGraph.VsRawToBuffer(Undo[4]);}
		}

		// The clamp holds undohistoc at the oldest reachable snapshot. With undohistot 3, when
		// undohistoc reaches 2 it drops to 1 and the increment brings it back to 2, so further
		// calls keep restoring slot 0. With a full ring it stays at 4, which is the oldest of the
		// five.
		if(undohistot<5)	//si du debut
		{
		  if(undohistoc==(undohistot-1)) {undohistoc=undohistot-2;}//si au bout remonter
		}
		else
		{
		  if(undohistoc==4) {undohistoc=3;}
		}


		undohistoc++;
	}








/// <summary>
/// Joins corner 1 to 2, 2 to 4, 4 to 3 and 3 to 1 in colour 0. Corners 1 and 4 are therefore
/// diagonal, so pass them in the order top-left, top-right, bottom-left, bottom-right.
/// </summary>
void Rect4point(int ax1,int ay1,int ax2,int ay2,int ax3,int ay3,int ax4,int ay4)	//Trace 4 points formant un carré
{
VsGraph.VsDrawLine(ax1,ay1,ax2,ay2,0);
VsGraph.VsDrawLine(ax2,ay2,ax4,ay4,0);	
VsGraph.VsDrawLine(ax3,ay3,ax4,ay4,0);
VsGraph.VsDrawLine(ax1,ay1,ax3,ay3,0);
}



/// <summary>
/// Each hit test needs i_exit to be 0 and mx, my inside the rectangle just passed to Check_Zone.
/// Any hit sets Zoom_Windows_jump, but factor changes wait until mouseoff is true. fclick is 1
/// during a title-bar drag and blocks the preview and factor buttons.
/// </summary>
void Show_Zoom_Zone() //*********************************#######################**********************************
{
	//**************************verification fenetre de zoom
	int	mx2=0;
	int	my2=0;

	// In the normal view at factor 1, the 32 by 14 zoom button sits at PPOS_Zoom_Min, shifted up
	// by squared_y, and opens the window at factor 2.
	if((Zoom_Windows_Nothing==0) && (Zoom_Factor==1) && (fullscreen_mode==false))
	{
	x1=PPOS_Zoom_Min_X;
	y1=PPOS_Zoom_Min_Y-squared_y;
	x2=(PPOS_Zoom_Min_X+32);
	y2=(PPOS_Zoom_Min_Y+14-squared_y);
	Check_Zone(x1,y1,x2,y2);
		if((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
		{
		if(mouseoff==true) {Zoom_Factor=2;}
		Zoom_Windows_jump=1;
		}
	}
	// Once zoomed, the close box 47 to 60 pixels from the window's left edge sets the factor back
	// to 1.
	if((Zoom_Factor>1) && (Zoom_Windows_Nothing==0))
	{
	x1=(Zoom_Windows_X+47);
	y1=(Zoom_Windows_Y+1);
	x2=(Zoom_Windows_X+60);
	y2=(Zoom_Windows_Y+10);
	Check_Zone(x1,y1,x2,y2);
		if((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
		{
		if(mouseoff==true) {Zoom_Factor=1;}
		Zoom_Windows_jump=1;
		}

	if(fclick==0)
	{
	x1=(Zoom_Windows_X+5);
	y1=(Zoom_Windows_Y+35);
	x2=(Zoom_Windows_X+5+48);
	y2=(Zoom_Windows_Y+35+64);
		// The preview area is 48 pixels wide and 64 high, or 48 high when squared_y is 80.
		if(squared_y==0) {y2=(Zoom_Windows_Y+35+64);}
		if(squared_y==80) {y2=Zoom_Windows_Y+35+48;}
	Check_Zone(x1,y1,x2,y2);
		if((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
		{
		// Zoom_X and Zoom_Y are the pointer's offset inside the preview, moved 12 left and
		// 32/Zoom_Factor up, or 24/Zoom_Factor when squared_y is 80. Example: with squared_y 0,
		// factor 4 and the pointer 20 right and 30 down from the corner, Zoom_X is 8 and Zoom_Y is
		// 22. Near the left or top edge both go negative.
		mx2=mx-12;		//decalage de 12 x para rapport a la souris
			if(squared_y==0) {my2=my-(32/Zoom_Factor);}
			if(squared_y==80) {my2=my-(24/Zoom_Factor);}
		Zoom_X = mx2-x1;
		Zoom_Y = my2-y1;
		Zoom_Windows_jump=1;
		}
	}
	// Releasing the pointer ends a drag before the move step below runs, so the window does not
	// move on the release frame.
	if(mouseoff==true) {fclick=0;}
	//---------------------**************************barre de déplacement de fenettre de zoom
	Check_Zone_Windows(Zoom_Windows_X,Zoom_Windows_Y,(Zoom_Windows_X+PPOS_Zoom_Win_Size_X),(Zoom_Windows_Y+PPOS_Zoom_Win_Size_Y));

	x1=(Zoom_Windows_X+1);
	y1=(Zoom_Windows_Y+1);
	x2=(Zoom_Windows_X+58);
	y2=(Zoom_Windows_Y+16);
	Check_Zone(x1,y1,x2,y2);
		if(i_exit==0)
		{
		//********************Déplacement fenetre
		if(fclick==1)
		{
		// While dragging, the window follows the pointer minus the grab offset, even after the
		// pointer leaves the title bar. This step runs before the grab check, so the frame that
		// starts a drag does not move the window.
		Zoom_Windows_X=mx-Zoom_Windows_Move_X;
		Zoom_Windows_Y=my-Zoom_Windows_Move_Y;
		Zoom_Windows_jump=1;
		}
		//**********************click fenetre
		if(((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2)))
		{
		if(fclick==0)
		{
		// The grab offset is stored only on the first frame of a drag, which keeps the same point
		// of the bar under the pointer.
		Zoom_Windows_Move_X=(mx-x1);
		Zoom_Windows_Move_Y=(my-y1);
		}
		fclick=1;
		Zoom_Windows_jump=1;
		}
		}
	//**************************Click Factor 2
	if(fclick==0)
	{
	// The three factor buttons share a row 19 to 34 pixels below the window top, at x offsets 8,
	// 24 and 41. On release they set the factor to 2, 4 and 8.
	x1=Zoom_Windows_X+7+1;
	y1=Zoom_Windows_Y+18+1;
	x2=Zoom_Windows_X+7+14;
	y2=Zoom_Windows_Y+18+16;
	Check_Zone(x1,y1,x2,y2);
	if((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
	{
	if(mouseoff==true) {Zoom_Factor=2;}
	Zoom_Windows_jump=1;
	}	
	//**************************Click Factor 4
	x1=Zoom_Windows_X+23+1;
	y1=Zoom_Windows_Y+18+1;
	x2=Zoom_Windows_X+23+14;
	y2=Zoom_Windows_Y+18+16;
	Check_Zone(x1,y1,x2,y2);
	if((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
	{
	if(mouseoff==true) {Zoom_Factor=4;}
	Zoom_Windows_jump=1;
	}	
	//**************************Click Factor 8
	x1=Zoom_Windows_X+40+1;
	y1=Zoom_Windows_Y+18+1;
	x2=Zoom_Windows_X+40+14;
	y2=Zoom_Windows_Y+18+16;
	Check_Zone(x1,y1,x2,y2);
	if((i_exit==0) && (mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
	{
	if(mouseoff==true) {Zoom_Factor=8;}
	Zoom_Windows_jump=1;
	}	
	}	
	//--------------------------------***********************barre de déplacement
	}

}


	}
}

/*
 * Runs the painter from startup to exit. It loads every brush, font and panel image into the Data,
 * Fonts, Brush and GData arrays, allocates the canvas-sized flashback and undo buffers, restores
 * page bookkeeping from a text file and loads the current page image into Data[0]. Each pass of
 * the while loop blits Data[0] and hit-tests fixed screen rectangles against the shared pointer
 * fields mx, my, mouseb, mouseoff and mousedown. Those hits become page navigation, dialogs, color
 * and tool choices, or painting with CurrentBrush, optionally mirrored around Axis_X and Axis_Y.
 * Bottom-bar rectangles subtract squared_y, so one code path serves both the tall and the square
 * layout. When m_done is set the loop ends, the page is saved and the asset buffers are freed.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace vspainter
{
  /// <summary>
  /// Summary description for Form1.
  /// </summary>
  public partial class Form1 : System.Windows.Forms.Form
  {
private  void  MainLoop ()
{
// Counter for the DistSpr allocation loop; every other loop in this method reuses the field t
// instead.
int  c;
// Resets all 191 check-zone slots, indices 0 to 190, to x 0..0 and y 1..1 before any Check_Zone
// call. The frame loop repeats the same reset whenever CheckZoneOn is set.
t=0;
while (t<=190)
{
CheckZoneX1[t]=0;
CheckZoneX2[t]=0;
CheckZoneY1[t]=1;
CheckZoneY2[t]=1;
t++;
}

// The input object lives for the whole method. It is updated once at the top of each frame, before
// any key query in that frame.
VsInput    vsinput    = new VsInput(); 

        vsinput.RegisterAllHardwareKeys(); 


// Each archive load pairs VsGetTabVsd(n) with the same n, so both arguments must name the same
// entry when an asset is swapped. Data[1] and Data[3] both load entry 131 into two separate
// buffers.
Data [1]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(131),131);	//20x20
Data [2]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 36),36);	//15x15
Data [3]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(131),131);
Data [4]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(129),129);
Data [5]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(128),128);				//gummiball

// Fonts fills slots 0 to 10 from archive entries 79 down to 69, one entry lower per slot.
Fonts[0]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 79),79);				//INIT
Fonts[1]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 78),78);				//FIRE
Fonts[2]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 77),77);				//TECHNO
Fonts[3]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 76),76);				//VOMIT
Fonts[4]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 75),75);				//BLOODY
Fonts[5]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 74),74);				//BUBBLE
Fonts[6]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 73),73);				//CIRCUIT
Fonts[7]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 72),72);				//MEDIEVAL
Fonts[8]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 71),71);				//CUTETHING
Fonts[9]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 70),70);				//ROUNDED
Fonts[10]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 69),69);				//DENSE

// Brush slot numbers and archive entries run in different orders: slot 8 is entry 121 and slot 23
// is entry 68. A slot's entry therefore can't be derived from its index and has to be read from
// this table.
Brush[1]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(112),112);				//PEN
Brush[2]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(105),105);				//FELTPEN
Brush[3]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(104),104);				//CALLIGRAPHY
Brush[4]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(103),103);				//SPRAY
Brush[5]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(102),102);				//WAX
Brush[6]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(101),101);				//TRAIL
Brush[7]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(100),100);				//SUPERTRAIL
Brush[8]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(121),121);				//THICK
Brush[9]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(120),120);				//FUZZY
Brush[10]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(119),119);			//TAMIS16
Brush[11]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(118),118);			//TAMIS32
Brush[12]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(117),117);			//GEOMETRIC
Brush[13]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(116),116);			//LITTLE STAMP
Brush[14]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(115),115);			//TINY STAMP
Brush[15]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(114),114);			//LARGE STAMP
Brush[16]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(113),113);			//HUGE STAMP
Brush[17]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(111),111);			//LINE
Brush[18]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(110),110);			//RECTANGLE FILL
Brush[19]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(109),109);			//RECTANGLE
Brush[20]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(108),108);			//CIRCLE FILL
Brush[21]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(107),107);			//CIRCLE
Brush[22]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(106),106);			//SPIDER
Brush[23]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 68),68);			//FINGER
Brush[24]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 60),60);			//FINGER36
Brush[25]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 59),59);			//FINGER16
Brush[26]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 58),58);			//FINGER08
Brush[27]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 57),57);			//GAZONNER
Brush[28]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 56),56);				//FILL
Brush[29]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 55),55);				//PERLIN
Brush[30]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 54),54);				//FEET
Brush[31]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 53),53);				//SKATE
Brush[32]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 67),67);				//COLOR
Brush[33]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 66),66);				//BRIGHT
Brush[34]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 65),65);				//DARK
Brush[35]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 64),64);				//THICK
Brush[36]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 63),63);				//CONTAST
Brush[37]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 62),62);				//PITCH BLACK
Brush[38]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 61),61);				//EQUALIZE
Brush[39]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 52),52);				//NEGATIVE
Brush[40]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 51),51);				//DISTORT
Brush[41]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 50),50);				//LIGHTNING
Brush[42]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 49),49);				//POSTERIZE
Brush[43]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 48),48);				//BORDER
Brush[44]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 47),47);				//SOBEL
// VsLoadBmp8 takes only the file and the table value, with no repeated entry number. It is used
// here for slots 45, 46, 51 and 55 to 70.
Brush[45]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 46));				//PALETTE SPEC
Brush[46]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 45));				//PALETTE
Brush[47]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 44),44);				//EXCLUSER
Brush[48]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 43),43);				//INCLUSER
Brush[49]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 42),42);				//CONTAST
Brush[50]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 41),41);				//LINKER
Brush[51]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 40));				//GRADIENT
Brush[52]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 39),39);				//SMOOTHER
Brush[53]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 38),38);				//SMEAR
Brush[54]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 37),37);				//BLUR
Brush[55]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 15));				//LOAD JPEG
Brush[56]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 14));				//PALETTE
Brush[57]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 13));				//PEN&FELT
Brush[58]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 12));				//CALLI&SPRAY
Brush[59]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 11));				//WAX&TRAIL
Brush[60]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 10));				//SUPER&TAMIS
Brush[61]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd(  9));				//GEO&CIRCLE
Brush[62]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd(  8));				//RECT
Brush[63]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd(  7));				//TAMPO
Brush[64]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd(  6));				//STAMP
Brush[65]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd(  5));				//IMAGE
Brush[66]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd(  4));				//PALMA
Brush[67]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd(  3));				//MAIN
Brush[68]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd(  2));				//SKATE
Brush[69]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd(  1));				//XTOOLS
Brush[70]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd(  0));				//MENU

// Slots 71 to 75 come from separate files under the data folder rather than from the archive. They
// are loaded with 0 as the second argument and -1 as the entry.
Brush[71]=VsGraph.VsLoadData(chm + "data\\vsp-01.dat",0,-1);				//GO JPEG
Brush[72]=VsGraph.VsLoadData(chm + "data\\vsp-02.dat",0,-1);				//GO JPEG
Brush[73]=VsGraph.VsLoadData(chm + "data\\vsp-03.dat",0,-1);				//GO JPEG
Brush[74]=VsGraph.VsLoadData(chm + "data\\vsp-04.dat",0,-1);				//GO JPEG
Brush[75]=VsGraph.VsLoadData(chm + "data\\vsp-05.dat",0,-1);				//GO JPEG
       
Brush[76]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 26),26);				//VOID BACKZONE
Brush[77]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 25),25);				//BACKZONE
Brush[78]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 24),24);				//VOID ZONE
Brush[79]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 23),23);				//ZONE
Brush[80]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 22),22);				//ZONE
Brush[81]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 21),21);				//VOID ZONE
Brush[82]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 20),20);				//VOID BACKZONE
Brush[83]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 35),35);				//KERCHIEF
Data[6]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(127),127);					//DOT 4 PIXELS
Data[7]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(126),126);					//DOT 9 PIXELS
Data[8]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(125),125);					//DOT 16 PIXELS
Data[9]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(124),124);					//DOT 25 PIXELS
// Data[10] and the five Undo buffers are blank canvas-sized allocations of 320*240*2+4 = 153604
// bytes each. Data[10] receives the canvas captured when a line, circle or rectangle drag starts,
// and is restored on every frame of that drag.
Data[10]=VsGraph.VsAllocData(320*240*2+4);					//FLASHBACK
Undo[0]=VsGraph.VsAllocData(320*240*2+4);					
Undo[1]=VsGraph.VsAllocData(320*240*2+4);					
Undo[2]=VsGraph.VsAllocData(320*240*2+4);					
Undo[3]=VsGraph.VsAllocData(320*240*2+4);					
Undo[4]=VsGraph.VsAllocData(320*240*2+4);					
Data[11]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(122),122);				//ZOOM WINDOWS
Data[12]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd(130),130);				//PERLIN BACK 20x20
Data[17]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 34),34);				//AXIS WINDOWS
Data[18]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 33),33);				//W3 WINDOWS
Data[19]=VsGraph.VsLoadData(chm + "alldata.vsd",VsGraph.VsGetTabVsd( 32),32);				//W3 WINDOWS

// Slots 32 to 41 hold the window button images. The exit path frees exactly this range, so a new
// slot added here also has to be added to that loop.
Data[32]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 99));				//W4 WINDOWS leds on
Data[33]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 98));				//W4 WINDOWS leds off
Data[34]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 97));				//W4 WINDOWS OK
Data[35]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 96));				//W4 WINDOWS cancel
Data[36]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 95));				//W4 WINDOWS get
Data[37]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 94));				//W4 WINDOWS delete
Data[38]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 93));				//W4 WINDOWS insert
Data[39]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 92));				//W4 WINDOWS up
Data[40]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 91));				//W4 WINDOWS down
Data[41]=VsGraph.VsLoadBmp8(chm+ "alldata.vsd",VsGraph.VsGetTabVsd( 90));				//W4 WINDOWS horizontal

// GData takes 31 data files and two palette bitmaps, 33 slots in all. The exit path of this method
// frees Data, Fonts and Brush but not GData.
GData[0]=VsGraph.VsLoadData(chm + "data\\g1.dat",0,-1);						//0020	2738
GData[1]=VsGraph.VsLoadData(chm + "data\\g2.dat",0,-1);						//0021	2738
GData[2]=VsGraph.VsLoadData(chm + "data\\g3.dat",0,-1);						//0022	2738
GData[3]=VsGraph.VsLoadData(chm + "data\\g4.dat",0,-1);						//0024	20
GData[4]=VsGraph.VsLoadData(chm + "data\\g5.dat",0,-1);						//0032	2560
GData[5]=VsGraph.VsLoadData(chm + "data\\g6.dat",0,-1);						//0112	2738
GData[6]=VsGraph.VsLoadData(chm + "data\\g7.dat",0,-1);						//0113	2738
GData[7]=VsGraph.VsLoadData(chm + "data\\g8.dat",0,-1);						//0114	2738
GData[8]=VsGraph.VsLoadData(chm + "data\\g9.dat",0,-1);						//0115	2738
GData[9]=VsGraph.VsLoadData(chm + "data\\g10.dat",0,-1);						//0120	2738
GData[10]=VsGraph.VsLoadData(chm + "data\\g11.dat",0,-1);						//0124	2738
GData[11]=VsGraph.VsLoadData(chm + "data\\g12.dat",0,-1);						//0126	20
GData[12]=VsGraph.VsLoadData(chm + "data\\g13.dat",0,-1);						//0140	2560
GData[13]=VsGraph.VsLoadData(chm + "data\\g14.dat",0,-1);						//0220	2738
GData[14]=VsGraph.VsLoadData(chm + "data\\g15.dat",0,-1);						//0221	2738
GData[15]=VsGraph.VsLoadData(chm + "data\\g16.dat",0,-1);						//0224	2738
GData[16]=VsGraph.VsLoadData(chm + "data\\g17.dat",0,-1);						//0320	2560
GData[17]=VsGraph.VsLoadData(chm + "data\\g18.dat",0,-1);						//0320	2560
GData[18]=VsGraph.VsLoadData(chm + "data\\g19.dat",0,-1);						//0321	2738
GData[19]=VsGraph.VsLoadData(chm + "data\\g20.dat",0,-1);						//0324	2738
GData[20]=VsGraph.VsLoadData(chm + "data\\g21.dat",0,-1);						//0420	2560
GData[21]=VsGraph.VsLoadData(chm + "data\\g22.dat",0,-1);						//0421	2560
GData[22]=VsGraph.VsLoadData(chm + "data\\g23.dat",0,-1);						//0422	2738
GData[23]=VsGraph.VsLoadData(chm + "data\\g24.dat",0,-1);						//0423	2560
GData[24]=VsGraph.VsLoadData(chm + "data\\g25.dat",0,-1);						//0424	2560
GData[25]=VsGraph.VsLoadData(chm + "data\\g26.dat",0,-1);						//0426	2738
GData[26]=VsGraph.VsLoadData(chm + "data\\g27.dat",0,-1);						//0429	2560
GData[27]=VsGraph.VsLoadData(chm + "data\\g28.dat",0,-1);						//0429	2560

// The two palette bitmaps sit between the numbered files, so from here on a slot index is no
// longer the file number minus one: GData[30] holds g29.dat.
GData[28]=VsGraph.VsLoadBmp8(chm + "data\\gpal1.bmp",0);						//2560 pal
GData[29]=VsGraph.VsLoadBmp8(chm + "data\\gpal2.bmp",0);						//2560 pal

GData[30]=VsGraph.VsLoadData(chm + "data\\g29.dat",0,-1);		//take home
GData[31]=VsGraph.VsLoadData(chm + "data\\g30.dat",0,-1);		//Arthur background
GData[32]=VsGraph.VsLoadData(chm + "data\\rotation.dat",0,-1);	//rotation background


// 63 buffers of 2450 bytes each, allocated once here. The warp editor frees each before it cuts
// its tile into that slot.
for (c=0;c<63;c++)
{
DistSpr[c]=VsGraph.VsAllocData(2400+50); 
}




// Savej[2] and Savej[5] are work buffers. Savej[5] is one canvas plus 50 bytes and receives the
// screen capture after the first page is blitted.
Savej [2]=VsGraph.VsAllocData(6500); 		//initsave
Savej [5]=VsGraph.VsAllocData(320*240*2+50); 	//initsave
// This grab runs before the screen-size check below can set squared_y to 80, so it depends on
// whatever value squared_y holds at entry.
if (squared_y==0)
  {
  Savej [0]=VsGraph.VsGetSprite(0,0,239,319);	//for shape
  }

timer1.Enabled=true;



VsGraph.VsFillScreen(PageColor);	//full the screen

// The working area of the primary screen picks the layout. When both width and height are under
// 241, squared_y becomes 80 and every bottom-bar rectangle moves up by 80. For example, the exit
// box's y range 300..320 becomes 220..240.
int		w=System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
int		g=System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
  if (w<241 && g<241)
  {
  squared_y=80;
  }

// Defaults written when info.vsd doesn't exist yet. Pages 1 to 99 are marked unused except page 1,
// and xnpage[1]=1 maps page 1 to the number later handed to PageChange. The loop starts at 1, so
// xpage[0] keeps its prior value.
CurrentPage=1;
for (t=1;t<=99;t++)
{
xpage[t]=0;
}
xpage[1]=1;	//jump the first page
xnpage[1]=1;
 		 string		sa;
		int		f,drawmode;

// info.vsd is a text file of 203 lines, one integer per line: CurrentPage, TotalPage,
// SoftLanguage, then xpage[0..99], then xnpage[0..99].
string h=chm + "info.vsd";
SoftLanguage=0;

		
// On first run the intro dialog is shown and the defaults are written out, so the read below has a
// file in the expected format to open.
if (!File.Exists(h))
{
showdialogue_intro();
sw = File.CreateText(h);

try {
sw.WriteLine(CurrentPage);
sw.WriteLine(TotalPage);
sw.WriteLine(SoftLanguage);
for (t=0;t<100;t++)
{
sw.WriteLine(xpage[t]);
} 
for (t=0;t<100;t++)
{
sw.WriteLine(xnpage[t]);
} 
} finally { if (sw != null) sw.Dispose(); }
sw.Close();	
}		
		
// Reading follows the write order line for line. Convert.ToInt32 turns a missing line (null) into
// 0, while a non-numeric line throws FormatException and ends the method.
StreamReader sr = File.OpenText(h);
		try {
		sa = sr.ReadLine();
		CurrentPage=Convert.ToInt32(sa);
		sa = sr.ReadLine();
		TotalPage=Convert.ToInt32(sa);
		sa = sr.ReadLine();
		SoftLanguage=Convert.ToInt32(sa);
		for (t=0;t<100;t++)
		{
		sa = sr.ReadLine();
		xpage[t]=Convert.ToInt32(sa);
		} 
		for (t=0;t<100;t++)
		{
		sa = sr.ReadLine();
		xnpage[t]=Convert.ToInt32(sa);
		} 
		} finally { if (sr != null) sr.Dispose(); }



// PageChange runs with the number mapped to the current page before npage is used as the page file
// name. Every page switch below keeps this same order.
PageChange(xnpage[CurrentPage]);

// An existing page file replaces Data[0]. Otherwise Data[0] becomes a fresh canvas buffer and
// WriteToPainterScreen runs, before either image is blitted.
if (File.Exists(chm + npage))
{
VsGraph.VsFreeData(Data[0]);		//current drawing
Data[0]=VsGraph.VsLoadData(chm+npage,0,-1);	//no error if file doesn't exist
		}
		else
		{
VsGraph.VsFreeData(Data[0]);		//current drawing
		Data[0]=VsGraph.VsAllocData(320*240*2+4);
		WriteToPainterScreen();
		}

// The order matters: the page is blitted first, then the screen is captured into Savej[5], and
// only then do VspainterUndoNochange and VspainterUndo run, so both see the loaded page.
VsGraph.VsRawToBuffer(Data[0]);		//Blit Image
VsGraph.VsCaptureBuffer(Savej[5]);	//current screen for flashback
VspainterUndoNochange();




VspainterUndo();			//first capturation for Undo

// Brush 2 is the tool selected when painting starts.
CurrentBrush=2;


// s counts frames. It is 0 only in the first frame, which therefore skips VsBeginBufferToScreen
// and Show_Screen. It is stepped back from 5 to 4, so it stays between 1 and 4 and never
// overflows.
int		s=0;


while (!m_done)
	{
    // colorpicked becomes true when the pointer is inside the color area this frame. It then skips
    // both the tool-table hit tests and the whole painting block.
    bool colorpicked=false;
    if (s>0)
    {	
    VsGraph.VsBeginBufferToScreen(); 
    }


vsinput.Update(); 

// w is reused as a per-frame key flag; the screen width it held during setup is no longer needed.
w=0;
if (CheckZoneOn)
{	
CheckZoneC=0;
for (t=0;t<=190;t++)
{
CheckZoneX1[t]=0;
CheckZoneX2[t]=0;
CheckZoneY1[t]=1;
CheckZoneY2[t]=1;
}
}
	// i_stylet is 0 while no button is held and becomes 2 on the first held frame that finds it at
	// 0. Other values set elsewhere are left alone while the button stays down.
	if (!mouseb)
	{
	i_stylet=0;
	}
	
	if ((i_stylet==0) && (mouseb))
	{
	i_stylet=2;
	}

if (!fullscreen_mode)
{
	// The exit button exists only outside fullscreen. Hovering sets exitover and
	// Zoom_Windows_jump, and a release while exitover is already set ends the loop.
	x1=68;
	y1=300-squared_y;
	x2=110;
	y2=320-squared_y;
	Check_Zone(x1,y1,x2,y2);
		if (!mousemove && (i_exit==0))
		{	//save key
		// Every button here follows one pattern. mx and my are saved in mxz and myz, and on a
		// release (mouseoff) whose over flag wasn't set in an earlier frame the position becomes
		// -1,-1 so the hit test fails. A release therefore acts only if the pointer was already
		// over that button; the real position is restored afterwards.
		mxz=mx;  myz=my; 
		if ((mouseoff) && (!exitover))
		{mx=-1; my=-1;}
	 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
		 	 {
		 	 exitover=true;
		 	 if (mouseoff)
		 	  {
		 	  m_done=true;
		 	  }
		 	 Zoom_Windows_jump=1;
		 	 }
		 	 else
		 	 {
		 	 exitover=false;
		 	 }
		mx=mxz;  my=myz;	 
		}
}

VsGraph.VsRawToBuffer(Data[0]);		//Blit Image
	w=0;
	// Key 194 cycles CurrentBrush through 1 to 10. A brush from 1 to 9 steps up by one, while 10
	// or anything outside that range, such as 32, wraps to 1.
	if (vsinput.KeyJustPressed(194) == true)
	{
		if ((CurrentBrush>0) && (CurrentBrush<10))
		{
		CurrentBrush++;
		}
		else
		{
		CurrentBrush=1;
		}
	}

	// Key 195 cycles 11 to 16 the same way: 11 to 15 step up, and 16 or any other value becomes
	// 11.
	if (vsinput.KeyJustPressed(195) == true)
	{
		if ((CurrentBrush>10) && (CurrentBrush<16))
		{
		CurrentBrush++;
		}
		else
		{
		CurrentBrush=11;
		}
	}

  
  
 
// The fullscreen toggle box moves with the mode: x 32..62 normally and x 202..232 in fullscreen.
// It shrinks to x 242..244 when Zoom_Windows_Nothing is 1, which the painting block sets on any
// frame that painted.
if (!fullscreen_mode)
{
	x1=32;
	y1=292-squared_y;
	x2=62;
	y2=314-squared_y;
}
	
if (fullscreen_mode)
{
	if (Zoom_Windows_Nothing==0)
		{			
		x1=202;
		y1=292-squared_y;
		x2=232;
		y2=314-squared_y;
		}
	else
		{
		x1=242;
		y1=292-squared_y;
		x2=244;
		y2=314-squared_y;		
		}
	//-------------blackout			
}	


	Check_Zone(x1,y1,x2,y2);	
	w=0;
	if (vsinput.KeyJustPressed(193) == true)
	{
	w=1;
	}
		
	if (vsinput.KeyJustPressed(196) == true)
	{
	w=1;
	}
		
	if (!mousemove && (i_exit==0))
		{	//blackout key
		mxz=mx;  myz=my;   	
		if ((mouseoff) && (!fullscreenover))
		{mx=-1; my=-1;}
	 	if (((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2)) || (w==1))
		 	 {
		 	 fullscreenover=true;
		 	 // Key 193 or 196 also toggles fullscreen, setting w to 1.
		 	 if ((mouseoff) || (w==1))
		 	  {
		 	 	// Each qualifying frame flips fullscreen_mode. From the mouse this needs a
		 	 	// release, so one click flips it once.
		 	 	if (!fullscreen_mode)
		 	  	{		 		 	  		
		 	  	fullscreen_mode=true;
		 	  	}
		 	  	else
		 	  	{
		 	  	fullscreen_mode=false;
		 	  	}
		 	  }
		 	 }
		 	 else
		 	 {
		 	 fullscreenover=false;
		 	 }
		mx=mxz;  my=myz;	 
		}

// Everything from here through the tool table runs only outside fullscreen: page buttons, dialogs,
// panel scrolling, and color and tool selection.
if (!fullscreen_mode)
{
	
	w=0;
	// KeyPressed is read every frame, so a held key keeps w at 1. pagenextonetime lets only the
	// first such frame turn the page.
	if (vsinput.KeyPressed(39) == true)
	{w=1;}
	x1=216; y1=286-squared_y; x2=240; y2=320-squared_y;	
	Check_Zone(x1,y1,x2,y2);
		if (!mousemove && (i_exit==0))
		{	//next key
		mxz=mx;  myz=my;  
		if ((mouseoff) && (!nextover))
		{mx=-1; my=-1;}
	 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2) || (w==1))
		{nextover=true;
			if ((mouseoff) || (w==1))
			 {
			 // pagenextonetime counts frames of one press. It returns to 0 only when the pointer
			 // is off the button and the key is up.
			 pagenextonetime++;
			 if (pagenextonetime==1)
			 	{
			 	// The bookkeeping and the current page are saved before moving. CurrentPage is
			 	// raised only to test it against TotalPage: past the end SavePage2 is used,
			 	// otherwise SavePage, and the increment is undone either way.
			 	SaveDataInfo();
			 	PageChange(xnpage[CurrentPage]);	//save the current file
				error1=1;
				CurrentPage++;						//process the new file
			 		if (CurrentPage>TotalPage)
		 		 	{
		 		 	CurrentPage--;
		 		 	SavePage2();
		 		 	}
		 		 	else
		 		 	{
		 		 	CurrentPage--;	
		 		 	SavePage();
		 		 	}
				// The page advances only while error1 is still the 1 set above. Trace: on page 4
				// of 4, SavePage2 runs, CurrentPage becomes 5, TotalPage becomes 5, checkpage
				// runs, the caps aren't reached and PageLoad follows.
				if (error1==1)		//end already loaded
				{
				CurrentPage++;
				if (CurrentPage>TotalPage)
					{
		 		 	 TotalPage=CurrentPage;		
		 		 	 checkpage();
		 		 	}
		 		 	// With sfdm equal to this fixed string, both counters are capped at 3;
		 		 	// otherwise the cap is 99, the highest index of the 100-entry page tables.
		 		 	if (sfdm=="Ajfapoingzpaour2noufsS")
		 		 	 {
		 		 	 if (TotalPage>3)
		 		 		{
		 		 		TotalPage=3;
		 		 		}
		 		 		if (CurrentPage>3)
		 		 		{
		 		 		CurrentPage=3;
		 		 		}
		 		 	 }
		 		 	 else
		 		 	 {
		 		 	 if (TotalPage>99)
		 		 		{
		 		 		TotalPage=99;
		 		 		}
		 		 		if (CurrentPage>99)
		 		 		{
		 		 		CurrentPage=99;
		 		 		}
		 		 	 }
		 		 	
		 		 	PageLoad();
		 		 	}
		}
		}
		}
	 	 else
		 	 {
		 	 nextover=false;
		 	 pagenextonetime=0;
		 	 }		 
		mx=mxz;  my=myz;	 
		}
	

	x1=0; y1=286-squared_y; x2=24; y2=320-squared_y;
	Check_Zone(x1,y1,x2,y2);	
	w=0;
	if (vsinput.KeyPressed(37) == true)
	{w=1;}
				
		if (!mousemove && (i_exit==0))
			{	//prev key
			mxz=mx;  myz=my;   
			if ((mouseoff) && (!prevover))
			{mx=-1; my=-1;}
		 	if (((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2)) || (w==1))
			 	{
			 	 prevover=true;
			 	 if ((mouseoff) || (w==1))
			 	  {
					pageprevonetime++;
					if (pageprevonetime==1)
					 {
					 // Going back saves first, then lowers CurrentPage and clamps both counters to
					 // at least 1. On page 1 the page drops to 0, returns to 1, and the same page
					 // is reloaded.
					 SaveDataInfo();
		 	 		 PageChange(xnpage[CurrentPage]);	//save the current file					
					SavePage();
			 	 	 CurrentPage--;
			 	 	 	if (TotalPage<1)
			 	 	 	{
			 	 	 	TotalPage=1;
			 	 	 	}
			 	 	  	if (CurrentPage<1)
			 	 	 	{
			 	 	 	CurrentPage=1;
			 	 	 	}
			 	 	 PageLoad();
			 	 	 }
			 	 	}
		 	 	 }
		 	 	else
		 	 	{
		 	 	prevover=false;
		 	 	pageprevonetime=0;
		 	 	}
		 	 	
			mx=mxz;  my=myz;
			}

		
	


x1=118; y1=292-squared_y; x2=146; y2=314-squared_y;
	Check_Zone(x1,y1,x2,y2);
			if (!mousemove)
			{	//drop key
			mxz=mx;  myz=my;   
			if ((mouseoff) && (!dropover))
			{mx=-1; my=-1;}
		 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
			 	{
			 	 dropover=true;
			 	 if (mouseoff)
			 	  {
			 	  // The confirmation arrives in ReturnBool. Each confirmed release clears the
			 	  // canvas to PageColor, but the file work runs only while delpageonetime reaches
			 	  // 1, and several other buttons' else branches reset that counter.
			 	  showdialogue_delete();
			 	  if (ReturnBool==true)
			 	  	{
			 	  	SaveDataInfo();
			 		//fill screen
				 	VsGraph.VsFillScreen(PageColor);	//full the screen 
				 	WriteToPainterScreen();						
					delpageonetime++;
					if (delpageonetime==1)
					 {
					 // The count drops first, and PageChange gets the current page's number before
					 // npage names the file to delete; File.Delete does nothing if the file is
					 // absent. The number's xpage slot is then set to 0 and deletepage runs.
					 TotalPage--;
		 		 	 PageChange(xnpage[CurrentPage]);	//save the current file
					 System.IO.File.Delete(chm + npage);
					 xpage[xnpage[CurrentPage]]=0;
					 deletepage();
			 		 // Trace: deleting page 3 of 3 leaves TotalPage 2, so CurrentPage becomes 2.
			 		 // Deleting the only page gives TotalPage 0 and CurrentPage 0, and the two
			 		 // clamps raise both back to 1.
			 		 if (TotalPage<CurrentPage)
			 		 	{CurrentPage--;}
			 		 if (CurrentPage>TotalPage)
			 		 	{TotalPage=CurrentPage;}	
					 	if (TotalPage<1)
					 		{
					 		TotalPage=1;
					 		}
					 	if (CurrentPage<1)
					 		{
					 		CurrentPage=1;
					 		}	
					 PageLoad();
					 }
			 	  	}
			 	  }

			 	 }
		 	 	else
		 	 	{
		 	 	dropover=false;
		 	 	delpageonetime=0;
		 	 	}
			mx=mxz;  my=myz;	
			}			
	
	
	
	
if (sfdm=="")
{
	x1=149; y1=305-squared_y; x2=177; y2=317-squared_y;	//save key
	Check_Zone(x1,y1,x2,y2);	
	if (!mousemove)
	 		{
			mxz=mx;  myz=my;    
		if ((mouseoff) && (!exportover))
			{mx=-1; my=-1;}
		 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
		 	 {
		 	 exportover=true;
		 	 if (mouseoff)
		 	  {
		 	  	// The filter text follows SoftLanguage: 0 gives the English text and 1 the French.
		 	  	// Any other value leaves whatever filter the dialog already has.
		 	  	if (SoftLanguage==0)
		 	  	{
				saveFileDialog1.Filter = "JPEG Files (*.jpg)|*.jpg";
		 	  	}
				if (SoftLanguage==1)
		 	  	{
				saveFileDialog1.Filter = "Fichiers JPEG (*.jpg)|*.jpg";
		 	  	}
		 	    DialogResult saved = saveFileDialog1.ShowDialog();
		 	    // Focus goes back to the form after the modal dialog closes.
		 	    this.Focus();
		 	    if (saved == DialogResult.OK )
				  {
				  	// Export saves the page first, then grabs the visible canvas and scales it: to
				  	// 480 by 640, or 480 by 480 when squared_y is 80. Savej[1] is 615000 bytes,
				  	// which covers 480*640*2 = 614400.
				  	PageChange(xnpage[CurrentPage]);	//save the current file
					SavePage();							//save it
					SaveDataInfo();
					Savej[1]=VsGraph.VsAllocData(615000);	//Mutation for save
				if (squared_y==0)
				  {
					Savej[0]=VsGraph.VsGetSprite(0,0,239,319);	//for shape
  				  }
				if (squared_y==80)
				  {
					Savej[0]=VsGraph.VsGetSprite(0,0,239,239);	//for shape
				  }
					
		if (squared_y==0)
			{
		VsGraph.VsSpriteScale(Savej[0], Savej[1], 480, 640);
			}
		if (squared_y==80)
			{
		VsGraph.VsSpriteScale(Savej[0], Savej[1], 480, 480);
			}

  		           VsGraph.VsSaveJpeg(saveFileDialog1.FileName, Savej[1], 95);
					// Both temporary buffers are released right after the JPEG is written;
					// Savej[0] is reassigned on the next export.
					VsGraph.VsFreeData(Savej[1]);  
					VsGraph.VsFreeData(Savej[0]);
				  }
		 	  }
		 	 }
		 	 	else
		 	 	{
		 	 	exportover=false;
		 	 	delpageonetime=0;
		 	 	}
			mx=mxz;  my=myz;	
 			}
 			
}

 x1=178; y1=285-squared_y; x2=194; y2=297-squared_y;	//hammer key
	Check_Zone(x1,y1,x2,y2);	
			if (!mousemove)
			{
 			mxz=mx;  myz=my;   
			if ((mouseoff) && (!fillover))
			{mx=-1; my=-1;}
		 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
			 	{
			 	fillover=true;
			 	if (mouseoff)
			 	  {
			 		// Dialog 0 confirms the fill. On yes an undo snapshot is taken before the
			 		// whole canvas is filled with Current_color, and SaveChange is set as for any
			 		// edit.
			 		showdialogue(0);
			 	  	if (ReturnBool==true)
			 	  	{
			 	  	VspainterUndo();
			 	 	VsGraph.VsFillScreen(Current_color);
	              	WriteToPainterScreen();
	              	SaveChange=1;
			 	  	}
			 	  }
			 	 }
		 	 	else
		 	 	{
		 	 	fillover=false;
		 	 	delpageonetime=0;
		 	 	}
			mx=mxz;  my=myz;	
			}
			
 			
x1=196; y1=285-squared_y; x2=212; y2=297-squared_y;	//trash key
	Check_Zone(x1,y1,x2,y2);	
			if (!mousemove)
			{
 			mxz=mx;  myz=my;   
			if ((mouseoff) && (!helpover))
			{mx=-1; my=-1;}
		 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
			 	{
			 	helpover=true;
			 	 if (mouseoff)
			 	  {
			 	  // The trash button uses dialog 2, and on confirmation it only saves the
			 	  // bookkeeping.
			 	  showdialogue(2);
			 	  	if (ReturnBool==true)
			 	  	{
			 		 SaveDataInfo();
			 	  	}
			 	  }
			 	 }
		 	 	else
		 	 	{
		 	 	helpover=false;
		 	 	delpageonetime=0;
		 	 	}
			mx=mxz;  my=myz;	
			}



x1=178; y1=303-squared_y; x2=214; y2=320-squared_y;	//window to 0
	Check_Zone(x1,y1,x2,y2);	
			if (!mousemove)
			{
 			mxz=mx;  myz=my; 
		 	// This box has no over flag, so any release inside it resets all five floating windows
		 	// to their fixed default positions.
		 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
			 	{
			 	 if (mouseoff)
			 	  {
			 	   Zoom_Windows_X=30;
			 	   Zoom_Windows_Y=161;
			 	   Axis_Windows_X=93;
			 	   Axis_Windows_Y=160;
			 	   W3_Windows_X=139;
			 	   W3_Windows_Y=162;
			 	   W4_Windows_X=2;
			 	   W4_Windows_Y=70;
				   W5_Windows_X=56;
			 	   W5_Windows_Y=70;			 	   
			 	 }
			 	 }
		 	 	else
		 	 	{
		 	 	delpageonetime=0;
		 	 	}
			mx=mxz;  my=myz;	
			}

// This button shows only when active_send_internet is 1. It reuses the delete dialog and, on yes,
// only saves the bookkeeping.
if (active_send_internet==1)
{
x1=178; y1=301-squared_y; x2=194; y2=313-squared_y;	//w4 windows key
	Check_Zone(x1,y1,x2,y2);	
			if (!mousemove)
			{
 			mxz=mx;  myz=my; 
			if ((mouseoff) && (!sendover))
			{mx=-1; my=-1;}
		 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
			 	{
			 	sendover=true;
			 	if (mouseoff)
			 	  {
					showdialogue_delete();
			 	  	if (ReturnBool==true)
			 	  	{
			 		 SaveDataInfo();
			 	  	}
			 	  }
			 	 }
		 	 	else
		 	 	{
		 	 	sendover=false;
		 	 	delpageonetime=0;
		 	 	}
			mx=mxz;  my=myz;	
			}
}			

if (loadjpeg==true)
{
// The JPEG import button exists only while loadjpeg is true.
x1=149; y1=288-squared_y; x2=177; y2=300-squared_y;	//load jpeg
	Check_Zone(x1,y1,x2,y2);	
			if (!mousemove)
			{	//load JPEG key
 			mxz=mx;  myz=my;    
		if ((mouseoff) && (!importover))
			{mx=-1; my=-1;}
		 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
		 	 {
		 	 importover=true;
		 	 if (mouseoff)
		 	  {
		 	  	if (SoftLanguage==0)
		 	  	{
				openFileDialog1.Filter = "JPEG Files (*.jpg)|*.jpg";
		 	  	}
				if (SoftLanguage==1)
		 	  	{
				openFileDialog1.Filter = "Fichiers JPEG (*.jpg)|*.jpg";
		 	  	}

		 	    DialogResult opened = openFileDialog1.ShowDialog();
		 	    this.Focus();
		 	    if (opened == DialogResult.OK )
				  {
				    // LoadRotation runs before decoding, and rotateJ then picks the VsLoadJpeg
				    // call. At 0 and 180 the third argument is 240 and the fourth -1; at 90 and
				    // 270 the two values swap.
				    LoadRotation(openFileDialog1.FileName);
				    

					VsGraph.VsFillScreen(65535);	//full all in white
					
				  if (rotateJ==0)
				  	{
				  	Savej[1]=VsGraph.VsLoadJpeg(openFileDialog1.FileName,0,240,-1,rotateJ);
				  	}
				    if (rotateJ==90)
				  	{
				  	Savej[1]=VsGraph.VsLoadJpeg(openFileDialog1.FileName,0,-1,240,rotateJ);
				  	}
				    if (rotateJ==180)
				  	{
				  	Savej[1]=VsGraph.VsLoadJpeg(openFileDialog1.FileName,0,240,-1,rotateJ);
				  	}
				    if (rotateJ==270)
				  	{
				  	Savej[1]=VsGraph.VsLoadJpeg(openFileDialog1.FileName,0,-1,240,rotateJ);
				  	}
				  	
				  	
				  	
				  	
				  	// The decoded image is drawn at the top-left corner and its buffer freed.
				  	// WriteToPainterScreen and SaveChange then follow as for any edit.
				  	VspainterUndo();
				  	VsGraph.VsSprite(Savej[1],0,0);
					VsGraph.VsFreeData(Savej[1]);  
					WriteToPainterScreen();
					SaveChange=1;
				  }
		 	  }
		 	 }
		 	 	else
		 	 	{
		 	 	importover=false;
		 	 	delpageonetime=0;
		 	 	}
			mx=mxz;  my=myz;	
 			}

		}


 	// These two calls take whichever rectangle was assigned last above, and that depends on which
 	// branches ran this frame.
 	Check_Zone(x1,y1,x2,y2);
	Check_Zone_Windows(x1,y1,x2,y2);		
 
	
// While the color panel is closed (ColorScroll 0), the area x 167..320, y 26..151 counts as menu.
// Hovering there sets menuover, which blocks painting.
if (ColorScroll==0)
{
x1=167; y1=26-ColorScroll; x2=320; y2=151-ColorScroll;	//menu exclude
	Check_Zone(x1,y1,x2,y2);
	Check_Zone_Windows(x1,y1,x2,y2);
			if (!mousemove)
			{
			mxz=mx;  myz=my;   
		if ((mouseoff) && (!menuover))
			{mx=-1; my=-1;}	
		 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
			 	{
			 	menuover=true;
			 	}
		 	 	else
		 	 	{
		 	 	menuover=false;
		 	 	}		
			mx=mxz;  my=myz;	
			}
}			


	
	
	
// The scroll button moves with the panel because its y subtracts ColorScroll. A release starts
// opening from 0 or closing from 94, and the motion then continues on its own.
x1=214; y1=140-ColorScroll; x2=232; y2=153-ColorScroll;	//color scroll key
	Check_Zone(x1,y1,x2,y2);
	Check_Zone_Windows(x1,y1,x2,y2);
			if (!mousemove)
			{
		mxz=mx;  myz=my; 
		 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
			 	{
			 	menuover=true;
		 	 	if (mouseoff)
		 	  		{
		 	 		 if (ColorScroll==0)
		 	  			{
		 	  			ColorScrollMove=1;
    	 	 			}
		 	 		 if (ColorScroll==94)
		 	  			{		 	  	
		 	  			ColorScrollMove=2;
		 	  			}
		 	  		}
			 	}
		 	 	else
		 	 	{
		 	 	menuover=false;
		 	 	}		 	
			mx=mxz;  my=myz;	
			}
			
	if (ColorScrollMove==1)
	{
	// Opening moves 7 per frame: 0, 7, ..., 91, then 98 is clamped to 94 and stops after 14
	// frames. Closing moves 8: 94, 86, ..., 6, then -2 is clamped to 0 after 12 frames.
	ColorScroll=ColorScroll+7;
  	if (ColorScroll>94)
	  {
	  ColorScroll=94;
	  ColorScrollMove=0;
	  }
    }
    
	if (ColorScrollMove==2)
	{
	ColorScroll=ColorScroll-8;
	if (ColorScroll<0)
	{
	ColorScroll=0;
	ColorScrollMove=0;
	}
	}			

if (ColorScroll==0)
{		
// The color area acts on hover with no button check. It takes Always_pickup_color, sampled under
// the pointer at the end of the previous frame, selects color slot 6 and stores the position in
// mem_mx and mem_my.
x1=173; y1=47-ColorScroll; x2=230; y2=136-ColorScroll;	//color exlude
				Check_Zone(x1,y1,x2,y2);
				if (ColorScroll==0)
				{
		mxz=mx;  myz=my; 
			 if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
			  	{
				menuover=true;
			  	Pickup_color = Always_pickup_color;
			  	CurrentColor=6;
			  	mem_mx=mx;
			  	mem_my=my;
			  	colorpicked=true;
			  	}
				mx=mxz;  my=myz;	
				}
}


if (!colorpicked)
{
	if (SpecialScroll==0)
	{
	// With the special panel closed its box counts as menu. It also sets jumper, which skips the
	// stamp click tracking in this frame's painting block.
	x1=120+SpecialScroll; y1=176-squared_y; x2=240+SpecialScroll; y2=275-squared_y;	//tool exlude
	Check_Zone(x1,y1,x2,y2);
	Check_Zone_Windows(x1,y1,x2,y2);
			if (!mousemove)
			{
			mxz=mx;  myz=my; 
		 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
			 	{
			 	menuover=true;
			 	jumper=1;
			 	}
		 	 	else
		 	 	{
		 	 	menuover=false;
		 	 	}		
			mx=mxz;  my=myz;	
			}
	}			
	
	// The special scroll works like the color scroll but moves horizontally, between 0 and 104,
	// because each x adds SpecialScroll.
	x1=118+SpecialScroll; y1=254-squared_y; x2=136+SpecialScroll; y2=276-squared_y;	//special scroll key
	Check_Zone(x1,y1,x2,y2);
			if (!mousemove)
			{
		mxz=mx;  myz=my; 
		 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
			 	{
			 	menuover=true;
		 	 	if (mouseoff)
		 	  		{
		 	 		 if (SpecialScroll==0)
		 	  			{
		 	  			SpecialScrollMove=1;
    	 	 			}
		 	 		 if (SpecialScroll==104)
		 	  			{		 	  	
		 	  			SpecialScrollMove=2;
		 	  			}
		 	  		}
			 	jumper=1;	 
			 	}
		 	 	else
		 	 	{
		 	 	menuover=false;
		 	 	}
	mx=mxz;  my=myz;	
			}
			
	if (SpecialScrollMove==1)
	{
	// Opening steps 7 per frame; 105 is clamped to 104 after 15 frames. Closing steps 8 and
	// reaches exactly 0 after 13 frames, which isn't below 0, so one more frame goes to -8, is
	// clamped to 0 and stops.
	SpecialScroll=SpecialScroll+7;
  	if (SpecialScroll>104)
	  {
	  SpecialScroll=104;
	  SpecialScrollMove=0;
	  }
    }
    
	if (SpecialScrollMove==2)
	{
	SpecialScroll=SpecialScroll-8;
	if (SpecialScroll<0)
	{
	SpecialScroll=0;
	SpecialScrollMove=0;
	}
	}			
					
if (SpecialScroll==0)
{		
x1=118+SpecialScroll; y1=254-squared_y; x2=136+SpecialScroll; y2=276-squared_y;	//special brush
				

for (t=0;t<16;t++)
{		
// There are sixteen 22-pixel cells placed by b3tx1 and b3ty1, and a release over cell t selects
// brush 32 with CurrentSpecialBrush t. Example: a cell at offset 0,0 in the tall layout covers x
// 115..137, y 170..192.
x1=b3tx1[t]+115+SpecialScroll; y1=b3ty1[t]+170-squared_y; x2=b3tx1[t]+115+SpecialScroll+22; y2=b3ty1[t]+170+22-squared_y;
		Check_Zone(x1,y1,x2,y2);
		if ((!mousemove) && (i_exit==0))
		{
	 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
		 	{
		 	menuover=true;
			if (mouseoff)
			 	{
			 	CurrentBrush=32;
				CurrentSpecialBrush=t;
			 	}
		 	}
	 	 	else
	 	 	{
	 	 	menuover=false;
		 	}
  		}	
}
}



// The top strip, x 0..239 by y 0..38, is passed to Check_Zone every frame.
Check_Zone(0,0,239,38);	//ALL ZONE
Check_Zone_Windows(x1,y1,x2,y2);

//exclude
for (t=0;t<29;t++)
{		
// Tool table entries come from tx1, ty1, tx2 and ty2. Entry 19 is replaced by a box that moves
// with ColorScroll. At 28, t jumps to 30, whose box moves with SpecialScroll, and the t++ after it
// gives 31 and ends the loop, so entries 0 to 27 and 30 are tested.
x1=tx1[t]; y1=ty1[t]; x2=tx2[t]; y2=ty2[t];	//view

if (t==19)
{
x1=173; y1=140-ColorScroll; x2=212; y2=152-ColorScroll;
}

if (t==28)
{t=30;	}

if (t==30)
{
x1=118+SpecialScroll; y1=180; x2=133+SpecialScroll; y2=240;
}
Check_Zone(x1,y1,x2,y2);

		if ((!mousemove) && (i_exit==0))
		{
	 	if ((mx>=x1) && (mx<=x2) && (my>=y1) && (my<=y2))
		 	{
		 	toolover=true;
			if (mouseoff)
			 	{
			  	// On release: 0 to 5 and 24 to 27 pick color slots, 19 picks color 6 and 18 undoes
			  	// and redraws; the rest pick brushes. Table order and brush numbers differ, for
			  	// example entry 11 selects brush 11 and entry 12 selects brush 6.
			  	switch(t)
			  		{
			  		case 0:
			  		 	CurrentColor=0;
			  			break;
			  		case 1:
			  		 	CurrentColor=1;
			  			break;
			  		case 2:
			  		 	CurrentColor=2;
			  			break;
			  		case 3:
			  		 	CurrentColor=3;
			  			break;
			  		case 4:
			  		 	CurrentColor=4;
			  			break;
			  		case 5:
			  		 	CurrentColor=5;
			  			break;
			  				  		
			  		
			  		case 6:
			  		 	CurrentBrush=1;
			  			break;
			  		case 7:
			  		 	CurrentBrush=2;
			  			break;
			  		case 8:
			  		 	CurrentBrush=3;
			  			break;
			  		case 9:
			  		 	CurrentBrush=4;
			  			break;
			  		case 10:
			  		 	CurrentBrush=5;
			  			break;
			  		case 11:
			  		 	CurrentBrush=11;
			  			break;
			  		case 12:
			  		 	CurrentBrush=6;
			  			break;
			  		case 13:
			  		 	CurrentBrush=7;
			  			break;
			  		case 14:
			  		 	CurrentBrush=8;
			  			break;
			  		case 15:
			  		 	CurrentBrush=9;
			  			break;
			  		case 16:
			  		 	CurrentBrush=10;
			  			break;
			  		
			  		
			  		case 17:
			  		 	CurrentBrush=12;
			  			break;
			  		case 18:
			  		 	Call_Undo();
		  	 			WriteToPainterScreen();
			  			break;
			  		case 19:
			  		 	CurrentColor=6;
			  			break;
			  		case 20:
			  			CurrentBrush=13;
			  			break;
			  		case 21:
			  		 	CurrentBrush=15;
			  			break;
			  		case 22:
			  		 	CurrentBrush=14;
			  			break;
			  		case 23:
			  		 	CurrentBrush=16;
			  			break;
			  		case 24:
			  		 	CurrentColor=7;
			  			break;
			  		case 25:
			  		 	CurrentColor=8;
			  			break;
			  		case 26:
			  		 	CurrentColor=9;
			  			break;
			  		case 27:
			  		 	CurrentColor=10;
			  			break;
			  		case 28:
			  		 	CurrentBrush=30;
			  			break;
			  		case 29:
			  		 	CurrentBrush=31;
			  			break;			  					  			
			  		case 30:
			  		 	CurrentBrush=32;
			  			break;			  					  				  			
			  		}
			 	} 
			 // Setting t to 99 ends the loop after the first hit, so toolover stays true for that
			 // entry and no later entry is tested.
			 t=99; 	
		 	 }
	 	 	else
	 	 	{
	 	 	toolover=false;
	 	 	}
  		}
  		}
  // After the loop the undo entry's rectangle is registered once more and left in x1..y2 for the
  // painting block.
  x1=tx1[18]; y1=ty1[18]; x2=tx2[18]; y2=ty2[18];	//view //undo
  Check_Zone(x1,y1,x2,y2);
}
}


if (!colorpicked)
{
// The jump flags are cleared, then the Show_*_Zone calls run. If any of them sets its flag to 1,
// the pointer belongs to a floating window and the painting block is skipped.
Zoom_Windows_jump=0;
Axis_Windows_jump=0;
W3_Windows_jump=0;
W4_Windows_jump=0;
W5_Windows_jump=0;
			Show_Zoom_Zone();//show the zoom zone in the back
			Show_Axis_Zone(); Show_Stamp_Zone(); Show_Distorsion_Zone(); Show_Color_Zone(); Show_Palette_Zone();
 
 
 
if ((Zoom_Windows_jump!=1) && (Axis_Windows_jump!=1) && (W3_Windows_jump!=1) && (W4_Windows_jump!=1) && (W5_Windows_jump!=1))
{//leftdown and monodown was a zone like the zoom windows


		
		//if paint , need a semi key for thick and ligne
		if ((mx<x1) || (mx>x2) || (my<y1) || (my>y2))
		{
		// mousestop counts held frames while the pointer is outside the rectangle last left in
		// x1..y2, and resets on release. A value of 1 marks a stroke's first frame, when brushes
		// take their undo snapshot.
		if (mouseb)
		 {
		 mousestop++;
		 }
		if (!mouseb)
		{
		mousestop=0;
		}
		}
		
		if (mousedown)
		 {
		 // On a fresh press the previous point is set to the current one, so the stroke starts as
		 // a stationary frame rather than a line from the old position.
		 mx2=mx;
		 my2=my;
	 	 }
 		 
   		if (mouseoff)
   		{
    	// onetime2 is cleared on release so the next stroke draws its first dot again.
    	onetime2=0;
   		}
 		
 		////zoom exclued///
 		Zoom_Windows_Nothing=0;
 		// Canvas point = Zoom_XF + screen/Zoom_Factor, using integer division. Example: Zoom_X 10,
 		// Zoom_Factor 2 and mx 100 give 60 + 50 = 110. At factor 1 the offset is forced to 0, so
 		// the point is mx itself.
 		Zoom_XF=Zoom_X*6;
		Zoom_YF=Zoom_Y*6;
		if (Zoom_Factor==1)
		{
		Zoom_XF=0;
		Zoom_YF=0;
		}
		
		
///////////////////////////////////////////////////save the first click position for hold jump
//avoid jump of click
 if (jumper==0)
{

 	if (mouseb)
 		{
 		// The first held frame stores the press point. Later frames keep the offset from it in
 		// Stamp_MX2 and Stamp_MY2, and Stamp_Count stops at 100. On release the count resets only
 		// while Stamp_used is below 4.
 		Stamp_Count++;
 		if (Stamp_Count>100)
 			{
 			Stamp_Count=100;	
 			}
 		if (Stamp_Count==1)
 			{
 			Stamp_MX=mx;	//store the first click zone
 			Stamp_MY=my;
 			}	
 			
 			
 		Stamp_MX2=mx-Stamp_MX;	//diffs
 		Stamp_MY2=my-Stamp_MY;	//diffs
 		}
 	if (!mouseb)
 		{
 		if (Stamp_used<4)
  			{
 			Stamp_Count=0;	
 			}
 		}
}
///////////////////////////////////////////////
 		
///////////////////////////////////////////
 		if (mouseoff)
 			{
 			// click_and_no_draw is cleared on release; while it is nonzero a held button doesn't
 			// paint.
 			if (click_and_no_draw==1)
 				{
 				click_and_no_draw=0;
 				}
 			}//in win menu
///////////////////////////////////////////
//////////////////////////////////////// 		
 		
 		if (mouseb)
 		{
 		// Painting needs the button held and none of the fullscreen, menu, exit, next, prev, drop
 		// or tool over flags set.
 		if ((click_and_no_draw==0) && (!fullscreenover))
 		{
 		if (!menuover)
 	    {
 		if (!exitover)
 	    {
 		if (!nextover)
 	    {
 		if (!prevover)
 	    {
 		if (!dropover)
 	    {
 		if (!toolover)
 	    {
 		// Setting Zoom_Windows_Nothing to 1 here moves the fullscreen button to its narrow box on
 		// the next frame.
 		Zoom_Windows_Nothing=1;
		SaveChange=1;			//there are a change

	// drawmode 1 groups the brushes drawn as line segments between successive points. 80 to 85 are
	// listed too, though the tool table and keys shown never select them.
	drawmode=0;
	switch(CurrentBrush)
	{
	case 1:
	case 2:
	case 3:
	case 4:
	case 5:
	case  9:
	case 10:
	case 12:
	case 30:
	case 31:
	case 32:
	case 80:
	case 81:
	case 82:
	case 83:
	case 84:
	case 85:
	drawmode=1;
	break;
	}
 

	if (drawmode==1)
	{
		// A stationary frame draws a one-point line once per stroke, while onetime2 is 0; the
		// stroke's first frame also takes the undo snapshot. Moving frames draw the segment from
		// the previous point to the current one.
		if ((mx==mx2) && (my==my2))
		{
		
		if (mousestop==1)
		 {
		 VspainterUndo();	//undo in first click
		 }
		if (onetime2==0)
		 {
		line (Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor, Zoom_XF+mx2/Zoom_Factor, Zoom_YF+my2/Zoom_Factor,0); 
		 }
	
	
	//special symetricy
	if (Axis_SX==true)
	 {
		// Mirroring across a vertical axis gives 2*Axis_X minus the point. Example: Axis_X 120 and
		// point 150 give 120-(150-120) = 90. With both axes set, the X copy, the Y copy and the
		// both-axes copy are drawn, four strokes in total.
		CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
		CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
	if (onetime2==0)
		 {
		 line (CAxis1, Zoom_YF+my/Zoom_Factor, CAxis2, Zoom_YF+my2/Zoom_Factor,0);
		 }
     }
	if (Axis_SY==true)
	 {
		CAxis1 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
		CAxis2 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
	if (onetime2==0)
		 {
		 line (Zoom_XF+mx/Zoom_Factor, CAxis1, Zoom_XF+mx2/Zoom_Factor, CAxis2,0);
		 }
     }
	if ((Axis_SX==true) && (Axis_SY==true))
	 {
		CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
		CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
		CAxis3 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
		CAxis4 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
	if (onetime2==0)
		 {
		 line (CAxis1, CAxis3, CAxis2, CAxis4,0);
		 }
     }

		
		
		onetime2++;
		}
		else
		{
		
		// Special brushes 7 and 12 switch to drawmode 2. They keep the first stationary dot but
		// draw no segments while moving.
		if ((CurrentBrush==32) && (CurrentSpecialBrush==7))
				{
				drawmode=2;
				}
		if ((CurrentBrush==32) && (CurrentSpecialBrush==12))
				{
				drawmode=2;
				}
				
		if (drawmode==1)
		{
		if (onetime2>0)
		 {
		line (Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor, Zoom_XF+mx2/Zoom_Factor, Zoom_YF+my2/Zoom_Factor,0);
	 	 }
		
		//special symetricy
		if (Axis_SX==true)
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
		if (onetime2>0)
		 {
		 line (CAxis1, Zoom_YF+my/Zoom_Factor, CAxis2, Zoom_YF+my2/Zoom_Factor,0);
		 }
    	 }
		if (Axis_SY==true)
		 {
			CAxis1 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis2 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		if (onetime2>0)
		 {
		 line (Zoom_XF+mx/Zoom_Factor, CAxis1, Zoom_XF+mx2/Zoom_Factor, CAxis2,0);
		 }
    	 }
		if ((Axis_SX==true) && (Axis_SY==true))
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
			CAxis3 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis4 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		if (onetime2>0)
		 {
		 line (CAxis1, CAxis3, CAxis2, CAxis4,0);
		 }
    	 }
		}
    	 }	
	}

	if (CurrentBrush==6)
	{
		if (mousestop==1)
		 {
		 // The line tool works as a rubber band. The first held frame captures the canvas into
		 // Data[10], takes an undo snapshot and stores the start in smx and smy. Every frame then
		 // restores Data[10] and draws from the start to the pointer, so only the latest line
		 // remains.
		 VsGraph.VsCaptureBuffer(Data[10]);
		 VspainterUndo();	//undo in first click
		 smx=mx;
		 smy=my;
		 }
		VsGraph.VsRawToBuffer(Data[10]);		//Blit Image
		line (Zoom_XF+smx/Zoom_Factor, Zoom_YF+smy/Zoom_Factor, Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor,0);

		//special symetricy
		if (Axis_SX==true)
		 {
			CAxis1 = Axis_X-((Zoom_XF+smx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
		 line (CAxis1, Zoom_YF+smy/Zoom_Factor, CAxis2, Zoom_YF+my/Zoom_Factor,0);
    	 }
		if (Axis_SY==true)
		 {
			CAxis1 = Axis_Y-((Zoom_YF+smy/Zoom_Factor) - Axis_Y);
			CAxis2 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
		 line (Zoom_XF+smx/Zoom_Factor, CAxis1, Zoom_XF+mx/Zoom_Factor, CAxis2,0);
    	 }
		if ((Axis_SX==true) && (Axis_SY==true))
		 {
			CAxis1 = Axis_X-((Zoom_XF+smx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis3 = Axis_Y-((Zoom_YF+smy/Zoom_Factor) - Axis_Y);
			CAxis4 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
		 line (CAxis1, CAxis3, CAxis2, CAxis4,0);
    	 }
	}


		if (CurrentBrush==7)
				{
				if (mousestop==1)
		 		{
		 		VsGraph.VsCaptureBuffer(Data[10]);
		 		VspainterUndo();	//undo in first click
		 		smx=mx;
		 		smy=my;
		 		}
				VsGraph.VsRawToBuffer(Data[10]);		//Blit Image
				// The circle is centered on the press point. Its radius comes from the horizontal
				// distance only, smx/Zoom_Factor minus mx/Zoom_Factor, so vertical dragging
				// doesn't change it.
				circleSym8 (Zoom_XF+smx/Zoom_Factor,Zoom_YF+smy/Zoom_Factor, smx/Zoom_Factor - mx/Zoom_Factor);

				if (Axis_SX==true)
		 	 	{
					CAxis1 = Axis_X-((Zoom_XF+smx/Zoom_Factor) - Axis_X);
				circleSym8 (CAxis1,Zoom_YF+smy/Zoom_Factor, smx/Zoom_Factor - mx/Zoom_Factor);
		 		}
				if (Axis_SY==true)
		 		{
					CAxis1 = Axis_Y-((Zoom_YF+smy/Zoom_Factor) - Axis_Y);
				circleSym8 (Zoom_XF+smx/Zoom_Factor, CAxis1, smx/Zoom_Factor - mx/Zoom_Factor);
    	 		}
				if ((Axis_SX==true) && (Axis_SY==true))
		 		{
					CAxis1 = Axis_X-((Zoom_XF+smx/Zoom_Factor) - Axis_X);
					CAxis2 = Axis_Y-((Zoom_YF+smy/Zoom_Factor) - Axis_Y);
				circleSym8 (CAxis1,CAxis2, smx/Zoom_Factor - mx/Zoom_Factor);
    	 		}

				}
		
		
		if (CurrentBrush==8)
				{
				if (mousestop==1)
		 		{
		 		VsGraph.VsCaptureBuffer(Data[10]);
		 		VspainterUndo();	//undo in first click
		 		smx=mx;
		 		smy=my;
		 		}
				VsGraph.VsRawToBuffer(Data[10]);		//Blit Image
				
				// The rectangle is four lines between the press corner and the pointer corner,
				// restored from Data[10] each frame like the line tool. No mirrored copies are
				// drawn.
				line (Zoom_XF+smx/Zoom_Factor, Zoom_YF+smy/Zoom_Factor, Zoom_XF+smx/Zoom_Factor, Zoom_YF+my/Zoom_Factor,0);
				line (Zoom_XF+smx/Zoom_Factor, Zoom_YF+smy/Zoom_Factor, Zoom_XF+mx/Zoom_Factor, Zoom_YF+smy/Zoom_Factor,0);

				line (Zoom_XF+smx/Zoom_Factor, Zoom_YF+my/Zoom_Factor, Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor,0);
				line (Zoom_XF+mx/Zoom_Factor, Zoom_YF+smy/Zoom_Factor, Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor,0);
				}
		
	if (CurrentBrush==11)
	{
		// Finger: a stationary pointer applies the brush at most twice, while onetime is 0 and 1.
		// Any moving frame applies it along the segment and resets onetime to 0.
		if ((mx==mx2) && (my==my2))
		{
		
		if (mousestop==1)
		 {
		 VspainterUndo();	//undo in first click
		 }
		if (onetime<2)
		 {
		Finger (Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor, Zoom_XF+mx2/Zoom_Factor, Zoom_YF+my2/Zoom_Factor,0);
		 }
		//special symetricy
		if (Axis_SX==true)
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
		if (onetime<2)
		 {
		Finger (CAxis1, Zoom_YF+my/Zoom_Factor, CAxis2, Zoom_YF+my2/Zoom_Factor,0);
		 }
    	 }
		if (Axis_SY==true)
		 {
			CAxis1 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis2 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		if (onetime<2)
		 {
		Finger (Zoom_XF+mx/Zoom_Factor, CAxis1, Zoom_XF+mx2/Zoom_Factor, CAxis2,0);
		 }
    	 }
		if ((Axis_SX==true) && (Axis_SY==true))
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
			CAxis3 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis4 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		if (onetime<2)
		 {
		Finger (CAxis1, CAxis3, CAxis2, CAxis4,0);
		 }
	   
    	 }
		onetime++;
		}
		else
		{
		Finger (Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor, Zoom_XF+mx2/Zoom_Factor, Zoom_YF+my2/Zoom_Factor,0);
		if (Axis_SX==true)
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
		Finger (CAxis1, Zoom_YF+my/Zoom_Factor, CAxis2, Zoom_YF+my2/Zoom_Factor,0);
    	 }
		if (Axis_SY==true)
		 {
			CAxis1 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis2 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		Finger (Zoom_XF+mx/Zoom_Factor, CAxis1, Zoom_XF+mx2/Zoom_Factor, CAxis2,0);
    	 }
		if ((Axis_SX==true) && (Axis_SY==true))
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
			CAxis3 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis4 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		 Finger (CAxis1, CAxis3, CAxis2, CAxis4,0);
    	 }
		onetime=0;
    	 }
	}


	if (CurrentBrush==14)
	{
	if ((mx==mx2) && (my==my2))
		{
		if (mousestop==1)
		 {
		 // Lightning here, and Darkness and Blur below, clear all 108000 Mask entries on a
		 // stroke's first frame, before the undo snapshot. Finger doesn't clear the mask.
		 for (f=0;f<108000;f++)
		  {
		  Mask[f]=0;
		  }
		 VspainterUndo();	//undo in first click
		 }
		if (onetime<2)
		 {
		Lightning (Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor, Zoom_XF+mx2/Zoom_Factor, Zoom_YF+my2/Zoom_Factor,0);
		 } 
		//special symetricy
		if (Axis_SX==true)
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
		if (onetime<2)
		 {
		Lightning (CAxis1, Zoom_YF+my/Zoom_Factor, CAxis2, Zoom_YF+my2/Zoom_Factor,0);
		 }
    	 }
		if (Axis_SY==true)
		 {
			CAxis1 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis2 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		if (onetime<2)
		 {
		Lightning (Zoom_XF+mx/Zoom_Factor, CAxis1, Zoom_XF+mx2/Zoom_Factor, CAxis2,0);
		 }
    	 }
		if ((Axis_SX==true) && (Axis_SY==true))
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
			CAxis3 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis4 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		if (onetime<2)
		 {
		Lightning (CAxis1, CAxis3, CAxis2, CAxis4,0);
		 }
    	 }
		onetime++;
		}
		else
		{
		Lightning (Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor, Zoom_XF+mx2/Zoom_Factor, Zoom_YF+my2/Zoom_Factor,0);
		//special symetricy
		if (Axis_SX==true)
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
		Lightning (CAxis1, Zoom_YF+my/Zoom_Factor, CAxis2, Zoom_YF+my2/Zoom_Factor,0);
    	 }
		if (Axis_SY==true)
		 {
			CAxis1 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis2 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		Lightning (Zoom_XF+mx/Zoom_Factor, CAxis1, Zoom_XF+mx2/Zoom_Factor, CAxis2,0);
    	 }
		if ((Axis_SX==true) && (Axis_SY==true))
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
			CAxis3 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis4 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		 Lightning (CAxis1, CAxis3, CAxis2, CAxis4,0);
    	 }
		onetime=0;
    	 }
	}

	if (CurrentBrush==16)
	{
	if ((mx==mx2) && (my==my2))
		{
		if (mousestop==1)
		 {
		 for (f=0;f<108000;f++)
		  {
		  Mask[f]=0;
		  }
		 VspainterUndo();	//undo in first click
		 }
		if (onetime<2)
		 {
		Darkness (Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor, Zoom_XF+mx2/Zoom_Factor, Zoom_YF+my2/Zoom_Factor,0);
		 }   
		 
     	if (Axis_SX==true)
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
		if (onetime<2)
		 {
		Darkness (CAxis1, Zoom_YF+my/Zoom_Factor, CAxis2, Zoom_YF+my2/Zoom_Factor,0);
		 }
    	 }
		if (Axis_SY==true)
		 {
			CAxis1 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis2 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		if (onetime<2)
		 {
		Darkness (Zoom_XF+mx/Zoom_Factor, CAxis1, Zoom_XF+mx2/Zoom_Factor, CAxis2,0);
		 }
    	 }
		if ((Axis_SX==true) && (Axis_SY==true))
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
			CAxis3 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis4 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		if (onetime<2)
		 {
		Darkness (CAxis1, CAxis3, CAxis2, CAxis4,0);
		 }
    	 }
		onetime++;
		}
		else
		{
		Darkness (Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor, Zoom_XF+mx2/Zoom_Factor, Zoom_YF+my2/Zoom_Factor,0);
		
		if (Axis_SX==true)
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
		 Darkness (CAxis1, Zoom_YF+my/Zoom_Factor, CAxis2, Zoom_YF+my2/Zoom_Factor,0);
    	 }
		if (Axis_SY==true)
		 {
			CAxis1 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis2 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		 Darkness (Zoom_XF+mx/Zoom_Factor, CAxis1, Zoom_XF+mx2/Zoom_Factor, CAxis2,0);
    	 }
		if ((Axis_SX==true) && (Axis_SY==true))
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
			CAxis3 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis4 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		 Darkness (CAxis1, CAxis3, CAxis2, CAxis4,0);
    	 }

		onetime=0;
    	 }
	}

	if (CurrentBrush==15)
	{
		if ((mx==mx2) && (my==my2))
		{
		if (mousestop==1)
		 {
		 for (f=0;f<108000;f++)
		  {
		  Mask[f]=0;
		  }
		 VspainterUndo();	//undo in first click
		 }
		 
		 
		if (onetime<2)
		 {
		Blur (Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor, Zoom_XF+mx2/Zoom_Factor, Zoom_YF+my2/Zoom_Factor,0);
		 }   
		 
     	if (Axis_SX==true)
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
		if (onetime<2)
		 {
		Blur (CAxis1, Zoom_YF+my/Zoom_Factor, CAxis2, Zoom_YF+my2/Zoom_Factor,0);
		 }
    	 }
		if (Axis_SY==true)
		 {
			CAxis1 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis2 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		if (onetime<2)
		 {
		Blur (Zoom_XF+mx/Zoom_Factor, CAxis1, Zoom_XF+mx2/Zoom_Factor, CAxis2,0);
		 }
    	 }
		if ((Axis_SX==true) && (Axis_SY==true))
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
			CAxis3 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis4 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		if (onetime<2)
		 {
		Blur (CAxis1, CAxis3, CAxis2, CAxis4,0);
		 }
    	 }
		onetime++;
		}
		else
		{
		Blur (Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor, Zoom_XF+mx2/Zoom_Factor, Zoom_YF+my2/Zoom_Factor,0);
		
		if (Axis_SX==true)
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
		 Blur (CAxis1, Zoom_YF+my/Zoom_Factor, CAxis2, Zoom_YF+my2/Zoom_Factor,0);
    	 }
		if (Axis_SY==true)
		 {
			CAxis1 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis2 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		 Blur (Zoom_XF+mx/Zoom_Factor, CAxis1, Zoom_XF+mx2/Zoom_Factor, CAxis2,0);
    	 }
		if ((Axis_SX==true) && (Axis_SY==true))
		 {
			CAxis1 = Axis_X-((Zoom_XF+mx/Zoom_Factor) - Axis_X);
			CAxis2 = Axis_X-((Zoom_XF+mx2/Zoom_Factor) - Axis_X);
			CAxis3 = Axis_Y-((Zoom_YF+my/Zoom_Factor) - Axis_Y);
			CAxis4 = Axis_Y-((Zoom_YF+my2/Zoom_Factor) - Axis_Y);
		 Blur (CAxis1, CAxis3, CAxis2, CAxis4,0);
    	 }


		onetime=0;
    	 }
	}

	if (CurrentBrush==13)
	{
//take the color
		CurrentColor=6;				//Current color
 		// The picker reads the canvas pixel under the zoomed point into Pickup_color and selects
 		// color slot 6.
 		Pickup_color = VsGraph.VsGetPixel(Zoom_XF+mx/Zoom_Factor, Zoom_YF+my/Zoom_Factor);
	}
 		 
}
}
}
}
}
}
}
		// This runs on every held frame, even over a button. The current point then becomes the
		// previous point for the next segment.
		WriteToPainterScreen();		//update screen
		mx2=mx;
		my2=my;		
}
// jumper is cleared only here, so it stays set on frames where a floating window claims the
// pointer.
jumper=0;	
 
}//end of sclick event
}

		if (mousedown)
		 {
		 mx2=mx;
		 my2=my;
	 	 }
 		
 		// onetime returns to 0 whenever the button is up, ready for the next press.
 		if (!mouseb)
 		 {
 		 onetime=0;
 		 }
 		 
 		if (mouseoff)
 		{
 		mousemove=false;
 		}

// mousedown is consumed here, so it counts for a single frame.
mousedown=false;


// The stylus cursor and the floating windows are drawn after painting, on top of the canvas.
Affichage_Stylet();

Show_Zoom();
Show_Axis(); Show_Distorsion(); Show_W3(); Show_W4(); Show_W5();
Show_Layers();
// After a release, the exit and page over flags are cleared and the pointer position is zeroed.
if (!mouseb)
{
exitover=false;
prevover=false;
nextover=false;
dropover=false;
mousemove=false;
mx=0;my=0;
}

// The pixel under the pointer is sampled after the overlays are drawn, at screen coordinates. The
// next frame's color area reads it.
Always_pickup_color = VsGraph.VsGetPixel(mx, my);

if (s>0)
{Show_Screen();}

s++;
if (s==5)
{s--;}


}

// After the loop the current page and the bookkeeping are saved, then the Data, Fonts and Brush
// ranges are freed.
PageChange(xnpage[CurrentPage]);	//save the current file
SavePage();							//save it
SaveDataInfo();
for (t=0;t<14;t++)
{
VsGraph.VsFreeData(Data[t]);		//empty Datas
}
for (t=17;t<20;t++)
{
VsGraph.VsFreeData(Data[t]);		//empty Datas
}
for (t=32;t<42;t++)
{
VsGraph.VsFreeData(Data[t]);		//empty Datas
}
for (t=0;t<=12;t++)
{
VsGraph.VsFreeData(Fonts[t]);		//empty Fonts
}


for (t=1;t<84;t++)
{
VsGraph.VsFreeData(Brush[t]);		//empty Brushes
}

}

	}
}

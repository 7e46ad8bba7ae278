/*
 * A 240x320 portrait drawing form keeps nearly all of its state in fields that its handlers and
 * drawing routines share. The mouse overrides do no drawing themselves: they store the latest pen
 * position in mx and my and set the press, move and release flags, which other code reads later.
 * The drawing helpers pass these coordinates, the colour fields PageColor or Current_color and
 * sprites from the Brush array to VsGraph calls. Check_Zone sets jumper and click_and_no_draw when
 * the pen lies inside a given rectangle. circleSym8 draws nothing while jumper is set, so the hit
 * tests have to run before drawing if a stroke on a control is to be suppressed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using System.IO; 
using System.Globalization;
using Microsoft.Win32;
using Microsoft.WindowsCE;
using Microsoft.WindowsCE.Forms;

namespace vspainter
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		protected bool m_done=false;
		/// <summary>
		/// mouseb is true from a press through its moves and false after the release. mouseoff is
		/// its opposite and is set to true only by OnMouseUp.
		/// </summary>
		protected bool mouseb=false;
		protected bool mousemove=false;
		protected bool mouseoff=false;
		/// <summary>
		/// Moves leave mousedown alone, so it stays true for the whole contact between OnMouseDown
		/// and OnMouseUp.
		/// </summary>
		protected bool mousedown=false;

		protected bool exitover=false;
		protected bool menuover=false;
		protected bool nextover=false;
		protected bool prevover=false;
		protected bool dropover=false;
		protected bool fullscreenover=false;
		protected bool toolover=false;
		protected bool exportover=false;
		protected bool fillover=false;
		protected bool helpover=false;
		protected bool sendover=false;
		protected bool importover=false;

		protected bool fullscreen_mode=false;

		private int error1=0;

		private string sfdm="";

		private IntPtr[] Undo=new IntPtr[5];
		private int RV1=0;
		private int RV2=0;
		private int RV3=0;

		private IntPtr[] Stylet=new IntPtr[5];

		private string chm="";

		private System.IO.StreamWriter sw;

		private bool onfocus=false;

		/// <summary>
		/// While CheckZoneOn is true, Check_Zone appends each rectangle it tests to the four
		/// CheckZone arrays, counting them in CheckZoneC. The count is incremented before the
		/// write, so index 0 stays unused and slots 1 to 298 hold entries. The count has to be
		/// reset before it passes 298, because one more recorded call would index past the arrays.
		/// </summary>
		private bool CheckZoneOn=false;
		private int CheckZoneC=0;
		private int[] CheckZoneX1=new int[299];
		private int[] CheckZoneX2=new int[299];
		private int[] CheckZoneY1=new int[299];
		private int[] CheckZoneY2=new int[299];

		private int[] ColorFinger=new int[199];


		private int i_exit=0;

		private int i_stylet=0;
		private int stylet_x=0;
		private int stylet_y=0;

		private int onetime=0;
		private int onetime2=0;

		private int pagenextonetime=0;
		private int pageprevonetime=0;
		private int delpageonetime=0;

		private int cloud_wait=0;

		private int mem_mx=0;
		private int mem_my=0;
		private int x1=0;
		private int x2=0;
		private int y1=0;
		private int y2=0;
		private int mx=0;
		private int my=0;
		private int mx2=0;
		private int my2=0;
		private int mxz=0;
		private int myz=0;
		private int smx=0;
		private int smy=0;

		private int squared_y=0;
		private int SaveChange=0;
		private int usc=0;

		private int[] dd_x=new int[105];
		private int[] dd_y=new int[105];
		private int dd_z=0;
		private int Rvalue=0;
		private int rotateJ=0;

		private int active_send_internet=0;
		private int undohisto=0;
		private int undohistoc=0;
		private int undohistot=0;
		private int RC1=0;

		private bool loadjpeg=true;

		private string npage="page1.dat";

		private int soft_Loaded=0;

		private PowerStatus.SYSTEM_POWER_STATUS_EX status=new PowerStatus.SYSTEM_POWER_STATUS_EX();
		private MemoryStatus.MEMORYSTATUS memStatus=new MemoryStatus.MEMORYSTATUS();

		private int showfps=0;
		private int fps=0;
		private int fps_c=0;

		private int jumper=0;
		/// <summary>
		/// This is the colour EraseX and Erase paint with, so erasing means painting in the page
		/// colour.
		/// </summary>
		private int PageColor=65535;
		private int ColorScroll=94;
		private int ColorScrollMove=0;
		private int BrushScroll=104;
		private int BrushScrollMove=0;
		private int ShapeScroll=104;
		private int ShapeScrollMove=0;
		private int SpecialScroll=104;
		private int SpecialScrollMove=0;
		private int Palette_Win=0;

		/// <summary>
		/// Erase recognises only the factors 1, 2, 4 and 8. With any other value it paints nothing.
		/// </summary>
		private int Zoom_Factor=1;
		private int Zoom_X=0;
		private int Zoom_Y=0;
		private int Zoom_XF=0;
		private int Zoom_YF=0;
		private int Zoom_Windows_Active=1;

		private int Zoom_Windows_X=30;
		private int Zoom_Windows_Y=161;
		private int Zoom_Windows_Nothing=0;

		private int Zoom_Windows_jump=0;
		private int Zoom_Windows_Move_X=1;
		private int Zoom_Windows_Move_Y=1;

		private int fclick=0;

		private int PPOS_Pal_Min_X=-5;
		private int PPOS_Pal_Min_Y=226;
		private int PPOS_Pal_Win_Size_X=70;
		private int PPOS_Pal_Win_Size_Y=88;

		private int PPOS_Color_Min_X=-5;
		private int PPOS_Color_Min_Y=186;
		private int PPOS_Color_Win_Size_X=45;
		private int PPOS_Color_Win_Size_Y=70;

		private int PPOS_Stamp_Min_X=-5;
		private int PPOS_Stamp_Min_Y=206;
		private int PPOS_Stamp_Win_Size_X=58;
		private int PPOS_Stamp_Win_Size_Y=85;

		private int PPOS_Dist_Min_X=-5;
		private int PPOS_Dist_Min_Y=264;

		private int PPOS_Axis_Min_X=-5;
		private int PPOS_Axis_Min_Y=246;
		private int PPOS_Axis_Win_Size_X=42;
		private int PPOS_Axis_Win_Size_Y=85;

		private int PPOS_Zoom_Min_X=-5;
		private int PPOS_Zoom_Min_Y=264;
		private int PPOS_Zoom_Win_Size_X=60;
		private int PPOS_Zoom_Win_Size_Y=70;
		
		private int PPOS_Color_Win_Lum_X1=6;
		private int PPOS_Color_Win_Lum_Y1=18;
		private int PPOS_Color_Win_Lum_X2=40;
		private int PPOS_Color_Win_Lum_Y2=30;
		private int click_and_no_draw=0;

		private int PPOS_Color_Win_Cont_X1=6;
		private int PPOS_Color_Win_Cont_Y1=37;
		private int PPOS_Color_Win_Cont_X2=40;
		private int PPOS_Color_Win_Cont_Y2=49;

		private int PPOS_Color_Win_RGB_X1=6;
		private int PPOS_Color_Win_RGB_Y1=45;
		private int PPOS_Color_Win_RGB_X2=40;
		private int PPOS_Color_Win_RGB_Y2=66;

		private int Axis_Set=1;
		private bool Axis_SX=false;
		private bool Axis_SY=false;
		private int CAxis1=0;
		private int CAxis2=0;
		private int CAxis3=0;
		private int CAxis4=0;
		private int Axis_X=120;
		private int Axis_Y=120;

		private int Axis_Windows_X=93;
		private int Axis_Windows_Y=160;

		private int Axis_Windows_jump=0;
		private int Axis_Windows_Move_X=1;
		private int Axis_Windows_Move_Y=1;

		private int W3_Set=1;
		private int Stamp_X=160;
		private int Stamp_Y=100;
		private int Stamp_MX=100;
		private int Stamp_MY=100;
		private int Stamp_MX2=100;
		private int Stamp_MY2=100;
		private int Stamp_MX3=100;
		private int Stamp_MY3=100;
		private int Stamp_used=0;
		private int Stamp_Count=0;

		private int W3_Windows_X=139;
		private int W3_Windows_Y=162;

		private int W3_Windows_jump=0;
		private int W3_Windows_Move_X=1;
		private int W3_Windows_Move_Y=1;

		private int W4_Set=1;
		private int W4_Windows_X=2;
		private int W4_Windows_Y=70;

		private int W4_Windows_jump=0;
		private int W4_Windows_Move_X=1;
		private int W4_Windows_Move_Y=1;

		private int W5_Set=1;
		private int W5_Windows_X=56;
		private int W5_Windows_Y=70;

		private int W5_Windows_jump=0;
		private int W5_Windows_Move_X=1;
		private int W5_Windows_Move_Y=1;

		private int Pickup_color=0;
		private int Current_color=0;
		private int Always_pickup_color=0;

		private int varxx4=571;

		private int[] brushl={0,2,3,4,5,6,5,6,6,8,16,2,2,3,3,2,2,2};
		private int[] brushd={0,1,1,1,1,1,1,1,1,6,2,1,1,5,5,1,1,1};

		private int[] brush2d={1,5,8,12,12,12,12,12,20,12,20,20,20,20,60,60};
		private int[] brush2t={25,55,48,35,60,50,60,60,128,20,88,20,50,60,48,20};
		private int[] brush3d={26,26,26,26,26,26,26,26,26,26,26,26,26,26,26,26,26};

		private int[] brush4d={1,1,1,8,3,255,56,66,16,40,16,16,16,16,16,128};
		private int[] brush4l={16,16,16,16,16,32,24,32,16,32,32,32,32,16,32,32};

		/// <summary>
		/// These four arrays are parallel and have 32 entries each, so one index must address the
		/// same entry in all four. At every index, tx2 and ty2 are at least tx1 and ty1.
		/// </summary>
		private int[] tx1={169,183,197,169,183,197,1,16,31,46,61,76,1,16,31,46,61,76,121,0,91,106,91,106,211,225,211,225,0,0,0,0};
		private int[] ty1={4,4,4,19,19,19,3,3,3,3,3,3,17,17,17,17,17,17,4,0,3,3,17,17,4,4,19,19,0,0,0,0};
		private int[] tx2={180,194,208,180,194,208,14,29,44,59,74,89,14,29,44,59,74,89,147,240,104,119,104,119,222,234,222,234,2,2,2,2};
		private int[] ty2={16,16,16,31,31,31,15,15,15,15,15,15,29,29,29,29,29,29,15,35,15,15,29,29,16,16,31,31,2,2,2,2};

		private int[] b1tx1={11,30,47,11,30,47,11,30,47,11,30,47,11,30,47};
		private int[] b1ty1={8,8,8,28,28,28,48,48,48,68,68,68,88,88,88};
		private int[] b2tx1={7,26,45,65,7,26,45,65,7,26,45,65,7,26,45,65};
		private int[] b2ty1={18,18,18,18,39,39,39,39,60,60,60,60,81,81,81,81};
		private int[] b3tx1={21,45,69,93,21,45,69,93,21,45,69,93,21,45,69,93};
		private int[] b3ty1={7,7,7,7,30,30,30,30,54,54,54,54,77,77,77,77};

		/// <summary>
		/// Mass has 49 entries and Mass2 has 25. Each holds a single 0, at the middle index (24 and
		/// 12).
		/// </summary>
		private int[] Mass={4,3,3,3,3,3,4,3,3,2,2,2,3,3,3,3,2,1,2,2,3,3,2,1,0,1,2,3,3,2,2,1,2,2,3,3,3,2,2,2,3,3,4,3,3,3,3,3,4};
		private int[] Mass2={3,2,2,2,3,3,2,1,2,2,2,1,0,1,2,2,2,1,2,2,3,2,2,2,3};


		private int[] FilterResult_R=new int[399];
		private int[] FilterResult_G=new int[399];
		private int[] FilterResult_B=new int[399];

		private byte[] Mask=new byte[108000];

		private long memory1=0;
		private long memory2=0;
		private long memory3=0;

		private long num1=0;
		private long num2=0;
		private long num3=0;
		private long Score_l1=0;
		private long Score_l2=0;
		private long Score_l3=0;
		private long Score_l4=0;
		private long Score_l5=0;
		private long Score_l6=0;
		private long Score_l7=0;
		private long Score_l8=0;
		private long Score_l9=0;

		private long number=0;
		private int Power_Low=0;
		private int Power_Blink=0;
		private int Power_Low_30=0;
		private int Power_Low_20=0;
		private int Power_Low_10=0;
		private int Power_Low_5=0;
		private IntPtr vbuf=IntPtr.Zero;
		private IntPtr[] Data=new IntPtr[80];
		private IntPtr[] Fonts=new IntPtr[80];
		private IntPtr[] Brush=new IntPtr[90];
		private IntPtr[] Savej=new IntPtr[10];
		private IntPtr[] GData=new IntPtr[50];
		private IntPtr[] DistSpr=new IntPtr[70];
		private int CurrentShapeBrush=0;
		private int CurrentSpecialBrush=0;
		private int CurrentBrush=1;
		private int CurrentBrush2=0;
		private int CurrentColor=0;

		private int CurrentPage=1;
		private int TotalPage=1;
		private int[] xpage=new int[199];
		private int[] xnpage=new int[199];
		private int SoftLanguage=0;
		private int i=0;
		private int t=0;

		/// <summary>
		/// The culture is created with useUserOverride false, so the device's regional settings
		/// cannot change the number format.
		/// </summary>
		private NumberFormatInfo nfi=new CultureInfo("en-US",false).NumberFormat;

		private int mousestop=0;

		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private bool ReturnBool=false;

		public Form1()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Timer timer3;

		/// <summary>
		/// timer1 gets a 5-second interval but is left disabled here. timer3 starts ticking every
		/// second as soon as the form is built. The 240x320 client size matches the bounds that
		/// EraseX clamps to.
		/// </summary>
		private void InitializeComponent()
		{
			this.timer1 = new System.Windows.Forms.Timer();
			this.timer3 = new System.Windows.Forms.Timer();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			// 
			// timer1
			// 
			this.timer1.Interval = 5000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// timer3
			// 
			this.timer3.Enabled = true;
			this.timer3.Interval = 1000;
			this.timer3.Tick += new System.EventHandler(this.timer3_Tick);
			// 
			// inputPanel1
			// 
			this.inputPanel1.EnabledChanged += new System.EventHandler(this.inputPanel1_EnabledChanged);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// Form1
			// 
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Location = new System.Drawing.Point(0, 0);
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.Form1_Load);

		}
			
		static void Main() 
		{
			// exit if already exixting
			bool fl = false;
			new MutexEx(true, "MON_APPLIVSPainter", ref fl);

			if (!fl)
				// exit already exixting
				return;

			// Form1_Load runs the whole program and ends it with Application.Exit. Mono then still
			// shows the form it has disposed, which throws once the program is over.
			try
			{
				System.Windows.Forms.Application.Run(new Form1());
			}
			catch (ObjectDisposedException)
			{
			}
			
		}

		protected override void OnMouseMove(  System.Windows.Forms.MouseEventArgs e ) 
		{
			// A pen only moves while it touches the screen; a desktop mouse also hovers, and Mono
			// sends a move after each release. Those moves are not strokes.
			if (e.Button == MouseButtons.None)
				return;
			// The raw position is stored first and is overwritten only in the rotated case below.
			mx = e.X;
			my = e.Y;
			mouseb = true;
			mousemove = true;
			mouseoff = false;
			// When the working area is wider than 240 and shorter than 240, the position is turned
			// a quarter turn into the 240-wide portrait frame. For example, a touch at e=(300,50)
			// becomes mx=190, my=300.
			if (Screen.PrimaryScreen.WorkingArea.Width>240){
				if (Screen.PrimaryScreen.WorkingArea.Height<240){
					my=e.X;
					mx=240-e.Y;
				}
			}
		}

		/// <summary>
		/// A press clears mousemove, so a tap with no drag can be told apart from a stroke.
		/// </summary>
		protected override void OnMouseDown(  System.Windows.Forms.MouseEventArgs e )
		{
			mx = e.X;
			my = e.Y;
			mouseb = true;
			mousemove = false;
			mouseoff = false;
			mousedown = true;
			// This is the same rotation as in OnMouseMove, so a press, its moves and its release
			// all land in one coordinate frame.
			if (Screen.PrimaryScreen.WorkingArea.Width>240){
				if (Screen.PrimaryScreen.WorkingArea.Height<240){
					my=e.X;
					mx=240-e.Y;
				}
			}
		}

		/// <summary>
		/// The lift position is still recorded, so code that checks mouseoff can read where the pen
		/// left the screen.
		/// </summary>
		protected override void OnMouseUp(  System.Windows.Forms.MouseEventArgs e )
		{
			mx = e.X;
			my = e.Y;
			mouseb = false;
			mousemove = false;
			mouseoff = true;
			mousedown = false;
			if (Screen.PrimaryScreen.WorkingArea.Width>240){
				if (Screen.PrimaryScreen.WorkingArea.Height<240){
					my=e.X;
					mx=240-e.Y;
				}
			}
		}
		
		/// <summary>
		/// Values of 0 or 1 leave everything untouched. Once i_stylet is above 1, each call
		/// advances it and copies the pen position until it passes 12, then it drops to 1 and stays
		/// there. For example, starting from 2 it takes 11 calls to return to 1.
		/// </summary>
		private void Affichage_Stylet()
		{
			if ((i_stylet>1)){
				i_stylet++;
				if ((i_stylet>12)){
					i_stylet=1;
				}
				stylet_x=mx;
				stylet_y=my;
			}
		}

		/// <summary>
		/// Coordinates are clamped to the 240x320 page before writing a single pixel in the page
		/// colour.
		/// </summary>
		public void EraseX(int xx, int yy)
		{
			// For example, (-5,400) is clamped to (0,319), so out-of-page input paints the nearest
			// edge pixel instead of being skipped.
			if ((xx<0)) xx=0;
			if ((yy<0)) yy=0;
			if ((xx>239)) xx=239;
			if ((yy>319)) yy=319;
			VsGraph.VsPutPixel(xx,yy,PageColor);
		}

		/// <summary>
		/// Higher zoom factors use a lower Brush index with a smaller offset. Zoom 1 draws Brush[5]
		/// shifted by 6, and zoom 8 draws Brush[1] shifted by 2.
		/// </summary>
		public void Erase(int xx, int yy)
		{
			if ((Zoom_Factor==1)){
				VsGraph.VsSpriteAlphaChannelColor(Brush[5],xx-6,yy-6,PageColor);
			}
			if ((Zoom_Factor==2)){
				VsGraph.VsSpriteAlphaChannelColor(Brush[3],xx-4,yy-4,PageColor);
			}
			if ((Zoom_Factor==4)){
				VsGraph.VsSpriteAlphaChannelColor(Brush[2],xx-3,yy-3,PageColor);
			}
			if ((Zoom_Factor==8)){
				VsGraph.VsSpriteAlphaChannelColor(Brush[1],xx-2,yy-2,PageColor);
			}
		}

		/// <summary>
		/// A sprite is skipped only when its corner lies outside -30..260 by -30..340. The bounds
		/// are inclusive: xx=-30 is still drawn, while -31 is not.
		/// </summary>
		public void PutCircleSprite(int xx, int yy)
		{
			int outside=0;
			if ((xx<-30)) outside=1;
			if ((xx>260)) outside=1;
			if ((yy<-30)) outside=1;
			if ((yy>340)) outside=1;
			if ((outside==0)){
				VsGraph.VsSpriteAlphaChannelColor(Brush[2],xx,yy,Current_color);
			}
		}

		public void circleSym8(int xCenter, int yCenter, int radius)
		{
			// The 2-pixel shift is applied before the visibility test, so that test sees the
			// shifted centre.
			xCenter-=2; // fix position
			yCenter-=2;
			int px=0;
			int py=0;
			int r2=0;
			int xRight=0;
			int xLeft=0;
			int yBottom=0;
			int yTop=0;
			int outside=0;
			if ((xCenter<-64)) outside=1;
			if ((yCenter<-64)) outside=1;
			if ((xCenter>240)) outside=1;
			if ((yCenter>320)) outside=1;
			// Nothing is drawn while jumper is set, which is how a hit from Check_Zone keeps a
			// circle off a control.
			if (((outside==0) && (jumper==0))){
				r2 = radius * radius;
				xRight = xCenter + radius;
				xLeft = xCenter - radius;
				yBottom = yCenter + radius;
				yTop = yCenter - radius;
				PutCircleSprite(xCenter, yBottom);
				PutCircleSprite(xCenter, yTop);
				PutCircleSprite(xRight, yCenter);
				PutCircleSprite(xLeft, yCenter);

				// Each step takes the next column px, rounds sqrt(r²−px²) into py and plots all
				// eight mirror images. The loop stops once px reaches py. For radius 5 it plots
				// (1,5), (2,5) and (3,4), then px=4 gives py=3 and the loop ends.
				px = 1;
				py = (int) (Math.Sqrt(r2 - 1) + 0.5);
				while (px < py) 
				{
					PutCircleSprite(xCenter + px, yCenter + py);
					PutCircleSprite(xCenter + px, yCenter - py);
					PutCircleSprite(xCenter - px, yCenter + py);
					PutCircleSprite(xCenter - px, yCenter - py);
					PutCircleSprite(xCenter + py, yCenter + px);
					PutCircleSprite(xCenter + py, yCenter - px);
					PutCircleSprite(xCenter - py, yCenter + px);
					PutCircleSprite(xCenter - py, yCenter - px);
					px++;
					py = (int) (Math.Sqrt(r2 - px*px) + 0.5);
				}
				// This case only arises when the octants meet exactly on the diagonal. The point
				// is plotted once here, not twice.
				if (px == py) {
					PutCircleSprite(xCenter + px, yCenter + py);
					PutCircleSprite(xCenter + px, yCenter - py);
					PutCircleSprite(xCenter - px, yCenter + py);
					PutCircleSprite(xCenter - px, yCenter - py);
				}
			}
		}
	
		/// <summary>
		/// One sprite is drawn above and one below the centre for each column from -radius to
		/// radius, with no visibility check. For radius 2 the offsets py for columns -2..2 are 0,
		/// 2, 2, 2, 0.
		/// </summary>
		public void circleSimple(int xCenter, int yCenter, int radius)
		{
			int px=0;
			int r2=0;
			int py=0;
			int xx=0;
			r2 = radius * radius;
			for (px = -radius; px <= radius; px++) {
				py = (int) (Math.Sqrt(r2 - px*px) + 0.5);
				xx = xCenter + px;
				VsGraph.VsSpriteAlphaChannelColor(Brush[1],xx, yCenter + py,Current_color);
				VsGraph.VsSpriteAlphaChannelColor(Brush[1],xx, yCenter - py,Current_color);
			}
		}

		/// <summary>
		/// The parameters hide the x1..y2 fields of the same names. Bounds are inclusive on all
		/// four sides. A hit only ever sets jumper and click_and_no_draw to 1, and nothing in this
		/// method clears them.
		/// </summary>
		private void Check_Zone(int x1,int y1,int x2,int y2)
		{
			if ((CheckZoneOn)){
				CheckZoneC++;
				CheckZoneX1[CheckZoneC]=x1;
				CheckZoneX2[CheckZoneC]=x2;
				CheckZoneY1[CheckZoneC]=y1;
				CheckZoneY2[CheckZoneC]=y2;
			}
			if ((mx>=x1)&&(mx<=x2)&&(my>=y1)&&(my<=y2)){
				jumper=1;
				click_and_no_draw=1;
			}
		}

		/// <summary>
		/// This hit test uses the same inclusive bounds as Check_Zone, but it records nothing and
		/// touches only W5_Windows_jump.
		/// </summary>
		private void Check_Zone_Windows(int x1,int y1,int x2,int y2)
		{
			if ((mx>=x1)&&(mx<=x2)&&(my>=y1)&&(my<=y2)){
				W5_Windows_jump=1;
			}
		}

		/// <summary>
		/// Both corners are inclusive: startx 10 and endx 12 cover three columns. If an end is
		/// below its start, nothing is changed.
		/// </summary>
		private void RectangleX(int startx,int starty,int endx,int endy)
		{
			int col=0;
			int px=0;
			int py=0;
			int width=0;
			int height=0;
			width = endx - startx;
			height = endy - starty;
			for (py = 0; py <= height; py++) {
				for (px = 0; px <= width; px++) {
					// Each pixel v becomes 65535 − v, so running the same rectangle twice restores
					// it. For example, 65535 goes to 0 and then back to 65535.
					col = 65535 - VsGraph.VsGetPixel(px + startx, py + starty);
					VsGraph.VsPutPixel(px + startx, py + starty, col);
				}
			}
		}
	}
}

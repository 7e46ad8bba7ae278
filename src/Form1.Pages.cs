/*
 * Manages the painter's numbered page files and runs the modal dialogs drawn over them. A page's
 * position in xnpage holds a file number, and PageChange turns that number into a file name.
 * PageLoad, SavePage and SavePage2 then read or write Data[0] under that name in the chm folder,
 * and SaveChange decides whether a save happens. Each dialog method loads its images into Data
 * slots 50 to 53 and loops on drawing and hit-testing until m_done is set. It then frees those
 * slots and resets m_done to false so the next dialog can run. SaveDataInfo writes the page tables
 * and the language to info.vsd, while show_debuging and Show_Screen draw a numeric overlay and
 * present a frame.
 */
namespace vspainter
{
    using System;
    using System.Windows.Forms;
    using Microsoft.WindowsCE.Forms;
    using System.IO;

    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Sets npage to "pageN.dat" for N from 0 to 99, so xnpage[CurrentPage] = 7 gives
        /// page7.dat. Any other value matches no case and leaves npage holding the previous name,
        /// which PageLoad and SavePage would then use.
        /// </summary>
        private void PageChange(int page)
        {
            switch (page)
            {
                case 0:
                    npage = "page0.dat";
                    break;
                case 1:
                    npage = "page1.dat";
                    break;
                case 2:
                    npage = "page2.dat";
                    break;
                case 3:
                    npage = "page3.dat";
                    break;
                case 4:
                    npage = "page4.dat";
                    break;
                case 5:
                    npage = "page5.dat";
                    break;
                case 6:
                    npage = "page6.dat";
                    break;
                case 7:
                    npage = "page7.dat";
                    break;
                case 8:
                    npage = "page8.dat";
                    break;
                case 9:
                    npage = "page9.dat";
                    break;
                case 10:
                    npage = "page10.dat";
                    break;
                case 11:
                    npage = "page11.dat";
                    break;
                case 12:
                    npage = "page12.dat";
                    break;
                case 13:
                    npage = "page13.dat";
                    break;
                case 14:
                    npage = "page14.dat";
                    break;
                case 15:
                    npage = "page15.dat";
                    break;
                case 16:
                    npage = "page16.dat";
                    break;
                case 17:
                    npage = "page17.dat";
                    break;
                case 18:
                    npage = "page18.dat";
                    break;
                case 19:
                    npage = "page19.dat";
                    break;
                case 20:
                    npage = "page20.dat";
                    break;
                case 21:
                    npage = "page21.dat";
                    break;
                case 22:
                    npage = "page22.dat";
                    break;
                case 23:
                    npage = "page23.dat";
                    break;
                case 24:
                    npage = "page24.dat";
                    break;
                case 25:
                    npage = "page25.dat";
                    break;
                case 26:
                    npage = "page26.dat";
                    break;
                case 27:
                    npage = "page27.dat";
                    break;
                case 28:
                    npage = "page28.dat";
                    break;
                case 29:
                    npage = "page29.dat";
                    break;
                case 30:
                    npage = "page30.dat";
                    break;
                case 31:
                    npage = "page31.dat";
                    break;
                case 32:
                    npage = "page32.dat";
                    break;
                case 33:
                    npage = "page33.dat";
                    break;
                case 34:
                    npage = "page34.dat";
                    break;
                case 35:
                    npage = "page35.dat";
                    break;
                case 36:
                    npage = "page36.dat";
                    break;
                case 37:
                    npage = "page37.dat";
                    break;
                case 38:
                    npage = "page38.dat";
                    break;
                case 39:
                    npage = "page39.dat";
                    break;
                case 40:
                    npage = "page40.dat";
                    break;
                case 41:
                    npage = "page41.dat";
                    break;
                case 42:
                    npage = "page42.dat";
                    break;
                case 43:
                    npage = "page43.dat";
                    break;
                case 44:
                    npage = "page44.dat";
                    break;
                case 45:
                    npage = "page45.dat";
                    break;
                case 46:
                    npage = "page46.dat";
                    break;
                case 47:
                    npage = "page47.dat";
                    break;
                case 48:
                    npage = "page48.dat";
                    break;
                case 49:
                    npage = "page49.dat";
                    break;
                case 50:
                    npage = "page50.dat";
                    break;
                case 51:
                    npage = "page51.dat";
                    break;
                case 52:
                    npage = "page52.dat";
                    break;
                case 53:
                    npage = "page53.dat";
                    break;
                case 54:
                    npage = "page54.dat";
                    break;
                case 55:
                    npage = "page55.dat";
                    break;
                case 56:
                    npage = "page56.dat";
                    break;
                case 57:
                    npage = "page57.dat";
                    break;
                case 58:
                    npage = "page58.dat";
                    break;
                case 59:
                    npage = "page59.dat";
                    break;
                case 60:
                    npage = "page60.dat";
                    break;
                case 61:
                    npage = "page61.dat";
                    break;
                case 62:
                    npage = "page62.dat";
                    break;
                case 63:
                    npage = "page63.dat";
                    break;
                case 64:
                    npage = "page64.dat";
                    break;
                case 65:
                    npage = "page65.dat";
                    break;
                case 66:
                    npage = "page66.dat";
                    break;
                case 67:
                    npage = "page67.dat";
                    break;
                case 68:
                    npage = "page68.dat";
                    break;
                case 69:
                    npage = "page69.dat";
                    break;
                case 70:
                    npage = "page70.dat";
                    break;
                case 71:
                    npage = "page71.dat";
                    break;
                case 72:
                    npage = "page72.dat";
                    break;
                case 73:
                    npage = "page73.dat";
                    break;
                case 74:
                    npage = "page74.dat";
                    break;
                case 75:
                    npage = "page75.dat";
                    break;
                case 76:
                    npage = "page76.dat";
                    break;
                case 77:
                    npage = "page77.dat";
                    break;
                case 78:
                    npage = "page78.dat";
                    break;
                case 79:
                    npage = "page79.dat";
                    break;
                case 80:
                    npage = "page80.dat";
                    break;
                case 81:
                    npage = "page81.dat";
                    break;
                case 82:
                    npage = "page82.dat";
                    break;
                case 83:
                    npage = "page83.dat";
                    break;
                case 84:
                    npage = "page84.dat";
                    break;
                case 85:
                    npage = "page85.dat";
                    break;
                case 86:
                    npage = "page86.dat";
                    break;
                case 87:
                    npage = "page87.dat";
                    break;
                case 88:
                    npage = "page88.dat";
                    break;
                case 89:
                    npage = "page89.dat";
                    break;
                case 90:
                    npage = "page90.dat";
                    break;
                case 91:
                    npage = "page91.dat";
                    break;
                case 92:
                    npage = "page92.dat";
                    break;
                case 93:
                    npage = "page93.dat";
                    break;
                case 94:
                    npage = "page94.dat";
                    break;
                case 95:
                    npage = "page95.dat";
                    break;
                case 96:
                    npage = "page96.dat";
                    break;
                case 97:
                    npage = "page97.dat";
                    break;
                case 98:
                    npage = "page98.dat";
                    break;
                case 99:
                    npage = "page99.dat";
                    break;
            }
        }

        /// <summary>
        /// Gives the current page a fresh file number. It scans xpage from 1 to 99 for the first
        /// entry still 0, stores that index in xnpage[CurrentPage] and marks the entry taken. Index
        /// 0 of xpage is never handed out here. If all 99 are taken, xnpage[CurrentPage] keeps its
        /// old value.
        /// </summary>
        private void checkpage()
        {
            for (Int16 i = 1; i <= 99; ++i)
            {
                if (xpage[i] == 0)
                {
                    xnpage[CurrentPage] = i;
                    xpage[i] = 1;
                    // Setting i to 100 fails the i <= 99 test, so the loop stops after the first
                    // free slot and each call claims at most one number.
                    i = 100;
                }
            }
        }

        /// <summary>
        /// Each xnpage entry from CurrentPage onward takes the value of the next one, so the pages
        /// after the current one move down one position. For CurrentPage = 3, xnpage[3] gets
        /// xnpage[4], xnpage[4] gets xnpage[5], and so on.
        /// </summary>
        private void deletepage()
        {
            for (Int16 i = ((short)CurrentPage); i <= 99; ++i)
            {
                xnpage[i] = xnpage[i + 1];
            }
        }

        /// <summary>
        /// Shows the page at position CurrentPage. It loads the page file into Data[0] when the
        /// file exists and otherwise starts from a page filled with PageColor.
        /// </summary>
        void PageLoad()
        {
            // A freshly loaded page has no unsaved edits, so SaveChange is cleared. A later
            // SavePage writes nothing until something sets SaveChange back to 1.
            SaveChange = 0;
            // Must run before the file test, because npage is the name used both here and by
            // SavePage.
            this.PageChange(xnpage[CurrentPage]);
            if (File.Exists(chm + npage))
            {
                // The buffer already in Data[0] is released before the slot is overwritten with
                // the newly loaded data.
                VsGraph.VsFreeData(Data[0]);
                Data[0] = VsGraph.VsLoadData(chm + npage, 0, -1);
            }
            else
            {
                // No file exists yet for this page, so the screen is filled with PageColor,
                // WriteToPainterScreen is called and Data[0] is not reloaded.
                VsGraph.VsFillScreen(PageColor);
                this.WriteToPainterScreen();
            }
            // Both branches end the same way: Data[0] is copied to the screen buffer, then the two
            // undo routines run in this order.
            VsGraph.VsRawToBuffer(Data[0]);
            VspainterUndoNochange();
            VspainterUndo();
        }

        /// <summary>
        /// Language dialog: the image for the selected language fades in, the user picks language 0
        /// or 1, and the lower button closes the dialog. The choice is left in SoftLanguage.
        /// </summary>
        private void showdialogue_intro()
        {
            // Slots 50 and 51 hold the images for language 0 and language 1. Both are loaded
            // before the loop and freed after it.
            Data[50] = VsGraph.VsLoadData(chm + "alldata.vsd", VsGraph.VsGetTabVsd(86), 86);
            Data[51] = VsGraph.VsLoadData(chm + "alldata.vsd", VsGraph.VsGetTabVsd(82), 82);

            // Alpha for the fade-in. It rises by 8 per frame and is clamped at 255, so after 32
            // frames it reaches 256 and is cut to 255.
            int trans = 0;
            // m_done is a flag shared by all the dialogs. The exit button sets it inside the loop,
            // and the method resets it to false at the end.
            while (!m_done)
            {
                VsGraph.VsFillScreen(PageColor);
                this.Show_Layers();

                // Stylus state: a release resets i_stylet to 0, and a press while it is 0 moves it
                // to 2. A held press leaves any other value unchanged.
                if (mouseb == false)
                {
                    i_stylet = 0;
                }
                if (i_stylet == 0 && mouseb == true)
                {
                    i_stylet = 2;
                }

                // A button counts only when mousemove is false, mouseoff is true and mx, my fall
                // inside x1..x2 and y1..y2, with the bounds included.
                x1 = 75; y1 = 190; x2 = 120; y2 = 208; Check_Zone(x1, y1, x2, y2);
                if (mousemove == false && mx >= x1 && mx <= x2 && my >= y1 && my <= y2 && mouseoff == true)
                {
                    this.SoftLanguage = 0;
                }

                x1 = 128; y1 = 190; x2 = 172; y2 = 208; Check_Zone(x1, y1, x2, y2);
                if (mousemove == false && mx >= x1 && mx <= x2 && my >= y1 && my <= y2 && mouseoff == true)
                {
                    this.SoftLanguage = 1;
                }

                // Only this button ends the loop. The two language buttons just change
                // SoftLanguage, so the user can switch several times before leaving.
                x1 = 96; y1 = 210; x2 = 146; y2 = 228; Check_Zone(x1, y1, x2, y2);
                if (mousemove == false && mx >= x1 && mx <= x2 && my >= y1 && my <= y2 && mouseoff == true)
                {
                    m_done = true;
                }

                trans = trans + 8;
                if (trans > 255) trans = 255;

                // Only the image for the current language is drawn, at (0, 43), with the current
                // fade alpha.
                if (SoftLanguage == 0)
                {
                    VsGraph.VsSpriteAlphaChannelTransparent(Data[50], 0, 43, trans);
                }
                if (SoftLanguage == 1)
                {
                    VsGraph.VsSpriteAlphaChannelTransparent(Data[51], 0, 43, trans);
                }
                // Data[11] is drawn at x = 86 + 52 * SoftLanguage + 2. That is 88 for language 0
                // and 140 for language 1, each inside the x range of that language's button.
                VsGraph.VsSpriteAlphaChannelTransparent(Data[11], ((86 + 52 * SoftLanguage)) + 2, 186, trans);

                // When CheckZoneOn is true, the 191 rectangles held in the CheckZone arrays are
                // outlined, then zeroed, and CheckZoneC is reset, so the next frame starts with
                // empty arrays.
                if (CheckZoneOn == true)
                {
                    for (t = 0; t <= 190; t++)
                    {
                        x1 = CheckZoneX1[t]; x2 = CheckZoneX2[t]; y1 = CheckZoneY1[t]; y2 = CheckZoneY2[t];
                        RectangleX(x1, y1, x2, y2);
                        CheckZoneX1[t] = 0; CheckZoneX2[t] = 0; CheckZoneY1[t] = 0; CheckZoneY2[t] = 0;
                    }
                    CheckZoneC = 0;
                }

                // This loop runs on the UI thread, so DoEvents lets pending window messages,
                // including input, be processed once per frame before Vs2buffer is called.
                Application.DoEvents();
                Vs2buffer();
            }

            // Only the slots this dialog loaded are freed; Data[11] stays loaded.
            VsGraph.VsFreeData(Data[50]);
            VsGraph.VsFreeData(Data[51]);
            VsGraph.VsFillScreen(PageColor);
            // Cleared so that the next dialog's loop can start.
            m_done = false;
        }

        /// <summary>
        /// Same language dialog as showdialogue_intro, with one extra picture per language: sp1.bmp
        /// for language 0 or sp2.bmp for language 1, drawn at (57, 122).
        /// </summary>
        private void showdialogue_intro2()
        {
            Data[50] = VsGraph.VsLoadData(chm + "alldata.vsd", VsGraph.VsGetTabVsd(86), 86);
            Data[51] = VsGraph.VsLoadData(chm + "alldata.vsd", VsGraph.VsGetTabVsd(82), 82);
            // Slots 52 and 53 come from separate bitmaps in the data folder rather than from
            // alldata.vsd. They are freed together with 50 and 51 after the loop.
            Data[52] = VsGraph.VsLoadBmp8(chm + "data\\sp1.bmp", 0);
            Data[53] = VsGraph.VsLoadBmp8(chm + "data\\sp2.bmp", 0);

            int trans = 0;
            while (!m_done)
            {
                VsGraph.VsFillScreen(PageColor);
                this.Show_Layers();

                if (mouseb == false)
                {
                    i_stylet = 0;
                }
                if (i_stylet == 0 && mouseb == true)
                {
                    i_stylet = 2;
                }

                x1 = 75; y1 = 190; x2 = 120; y2 = 208; Check_Zone(x1, y1, x2, y2);
                if (mousemove == false && mx >= x1 && mx <= x2 && my >= y1 && my <= y2 && mouseoff == true)
                {
                    this.SoftLanguage = 0;
                }

                x1 = 128; y1 = 190; x2 = 172; y2 = 208; Check_Zone(x1, y1, x2, y2);
                if (mousemove == false && mx >= x1 && mx <= x2 && my >= y1 && my <= y2 && mouseoff == true)
                {
                    this.SoftLanguage = 1;
                }

                x1 = 96; y1 = 210; x2 = 146; y2 = 228; Check_Zone(x1, y1, x2, y2);
                if (mousemove == false && mx >= x1 && mx <= x2 && my >= y1 && my <= y2 && mouseoff == true)
                {
                    m_done = true;
                }

                trans = trans + 8;
                if (trans > 255) trans = 255;

                if (SoftLanguage == 0)
                {
                    VsGraph.VsSpriteAlphaChannelTransparent(Data[50], 0, 43, trans);
                }
                if (SoftLanguage == 1)
                {
                    VsGraph.VsSpriteAlphaChannelTransparent(Data[51], 0, 43, trans);
                }

                // Unlike the faded images, these pictures are drawn at full opacity from the first
                // frame.
                if (SoftLanguage == 0)
                {
                    VsGraph.VsSprite(Data[52], 57, 122);
                }
                if (SoftLanguage == 1)
                {
                    VsGraph.VsSprite(Data[53], 57, 122);
                }

                VsGraph.VsSpriteAlphaChannelTransparent(Data[11], ((86 + 52 * SoftLanguage)) + 2, 186, trans);

                // Same zone outline-and-clear pass as in showdialogue_intro.
                if (CheckZoneOn == true)
                {
                    for (t = 0; t <= 190; t++)
                    {
                        x1 = CheckZoneX1[t]; x2 = CheckZoneX2[t]; y1 = CheckZoneY1[t]; y2 = CheckZoneY2[t];
                        RectangleX(x1, y1, x2, y2);
                        CheckZoneX1[t] = 0; CheckZoneX2[t] = 0; CheckZoneY1[t] = 0; CheckZoneY2[t] = 0;
                    }
                    CheckZoneC = 0;
                }

                Application.DoEvents();
                Vs2buffer();
            }

            VsGraph.VsFreeData(Data[50]);
            VsGraph.VsFreeData(Data[51]);
            VsGraph.VsFreeData(Data[52]);
            VsGraph.VsFreeData(Data[53]);
            VsGraph.VsFillScreen(PageColor);
            m_done = false;
        }

        /// <summary>
        /// Yes/no confirmation drawn over the current page, with the answer returned in ReturnBool.
        /// The left button sets it true, the right one sets it false, and either one ends the loop.
        /// </summary>
        private void showdialogue_delete()
        {
            Data[50] = VsGraph.VsLoadData(chm + "alldata.vsd", VsGraph.VsGetTabVsd(87), 87);
            Data[51] = VsGraph.VsLoadData(chm + "alldata.vsd", VsGraph.VsGetTabVsd(83), 83);

            while (!m_done)
            {
                // The page in Data[0] is copied to the screen every frame, so the dialog appears
                // over the page rather than over a blank screen.
                VsGraph.VsRawToBuffer(Data[0]);
                this.Show_Layers();

                if (mouseb == false)
                {
                    i_stylet = 0;
                }
                if (i_stylet == 0 && mouseb == true)
                {
                    i_stylet = 2;
                }
                
                // Left button, 70..112 by 179..198, answers true. The right button covers 128..176
                // on the same rows.
                x1 = 70; y1 = 179; x2 = 112; y2 = 198; Check_Zone(x1, y1, x2, y2);
                if (mousemove == false && mx >= x1 && mx <= x2 && my >= y1 && my <= y2 && mouseoff == true)
                {
                    m_done = true;
                    this.ReturnBool = true;
                }

                x1 = 128; y1 = 179; x2 = 176; y2 = 198; Check_Zone(x1, y1, x2, y2);
                if (mousemove == false && mx >= x1 && mx <= x2 && my >= y1 && my <= y2 && mouseoff == true)
                {
                    m_done = true;
                    this.ReturnBool = false;
                }

                // The box image is drawn at (0, 45) with its alpha channel and no fade.
                if (SoftLanguage == 0)
                {
                    VsGraph.VsSpriteAlphaChannel(Data[50], 0, 45);
                }
                if (SoftLanguage == 1)
                {
                    VsGraph.VsSpriteAlphaChannel(Data[51], 0, 45);
                }

                // The rectangles are outlined here, but the CheckZone arrays are left as they are;
                // only CheckZoneC is reset.
                if (CheckZoneOn == true)
                {
                    for (t = 0; t <= 190; t++)
                    {
                        x1 = CheckZoneX1[t];
                        x2 = CheckZoneX2[t];
                        y1 = CheckZoneY1[t];
                        y2 = CheckZoneY2[t];
                        RectangleX(x1, y1, x2, y2);                        
                        CheckZoneC = 0;
                    }
                }

                Application.DoEvents();
                Vs2buffer();
            }

            VsGraph.VsFreeData(Data[50]);
            VsGraph.VsFreeData(Data[51]);
            // Restores the plain page view after the dialog images are freed.
            VsGraph.VsRawToBuffer(Data[0]);
            m_done = false;
        }

        /// <summary>
        /// Shared dialog for pg 0, 1 and 2. For 0 and 1 it shows a yes/no box with a
        /// language-dependent text image and returns the answer in ReturnBool. For 2 it shows a
        /// full-screen help image that closes on a tap and sets ReturnBool to false. Data[52] is
        /// loaded only for these three values.
        /// </summary>
        private void showdialogue(int pg)
        {
            Data[50] = VsGraph.VsLoadData(chm + "alldata.vsd", VsGraph.VsGetTabVsd(87), 87);
            Data[51] = VsGraph.VsLoadData(chm + "alldata.vsd", VsGraph.VsGetTabVsd(83), 83);

            // The text image for the box comes from alldata.vsd: tab 19 for language 0 or tab 18
            // for language 1 when pg is 0.
            if (pg == 0)
            {
                if (SoftLanguage == 0)
                    Data[52] = VsGraph.VsLoadBmp8(chm + "alldata.vsd", VsGraph.VsGetTabVsd(19));
                if (SoftLanguage == 1)
                    Data[52] = VsGraph.VsLoadBmp8(chm + "alldata.vsd", VsGraph.VsGetTabVsd(18));
            }
            // For pg 1 the text image is tab 17 for language 0 or tab 16 for language 1.
            if (pg == 1)
            {
                if (SoftLanguage == 0)
                    Data[52] = VsGraph.VsLoadBmp8(chm + "alldata.vsd", VsGraph.VsGetTabVsd(17));
                if (SoftLanguage == 1)
                    Data[52] = VsGraph.VsLoadBmp8(chm + "alldata.vsd", VsGraph.VsGetTabVsd(16));
            }
            if (pg == 2)
            {                
                // Help pages come from separate files: help-en.dat for language 0 and help-fr.dat
                // for language 1.
                if (SoftLanguage == 0)
                    Data[52] = VsGraph.VsLoadData(chm + "data\\help-en.dat", 0, -1);
                if (SoftLanguage == 1)
                    Data[52] = VsGraph.VsLoadData(chm + "data\\help-fr.dat", 0, -1);
            }

            // Setting the tap position to -1 puts it outside every zone, since each zone here
            // starts at 0 or more. A tap left over from before the dialog therefore cannot hit a
            // button on the first frame.
            mx = -1;
            my = -1;            
            while (!m_done)
            {
                VsGraph.VsRawToBuffer(Data[0]);
                this.Show_Layers();

                if (mouseb == false)
                {
                    i_stylet = 0;
                }
                if (i_stylet == 0 && mouseb == true)
                {
                    i_stylet = 2;
                }

                // The yes/no buttons exist only for pg 0 and 1 and use the same rectangles as
                // showdialogue_delete.
                if (pg < 2)
                {
                    x1 = 70; y1 = 179; x2 = 112; y2 = 198; Check_Zone(x1, y1, x2, y2);
                    if (mousemove == false && mx >= x1 && mx <= x2 && my >= y1 && my <= y2 && mouseoff == true)
                    {
                        m_done = true;
                        this.ReturnBool = true;
                    }

                    x1 = 128; y1 = 179; x2 = 176; y2 = 198; Check_Zone(x1, y1, x2, y2);
                    if (mousemove == false && mx >= x1 && mx <= x2 && my >= y1 && my <= y2 && mouseoff == true)
                    {
                        m_done = true;
                        this.ReturnBool = false;
                    }
                }
                if (pg < 2)
                {
                    if (SoftLanguage == 0)
                    {
                        VsGraph.VsSpriteAlphaChannel(Data[50], 0, 45);
                    }
                    if (SoftLanguage == 1)
                    {
                        VsGraph.VsSpriteAlphaChannel(Data[51], 0, 45);
                    }

                    if (SoftLanguage == 0)
                    {
                        // The text image sits at (28, 132) inside the box for either language.
                        VsGraph.VsSprite(Data[52], 28, 132);
                    }

                    if (SoftLanguage == 1)
                    {
                        VsGraph.VsSprite(Data[52], 28, 132);
                    }
                }
                if (pg == 2)
                {
                    if (SoftLanguage == 0)
                    {
                        // The help image fills the screen from (0, 0) and is drawn with its alpha
                        // channel.
                        VsGraph.VsSpriteAlphaChannel(Data[52], 0, 0);
                    }
                    if (SoftLanguage == 1)
                    {
                        VsGraph.VsSpriteAlphaChannel(Data[52], 0, 0);
                    }
                }
                if (pg == 2)
                {
                    // For help the zone spans 0..239 by 0..319, so a tap anywhere in that area
                    // closes it.
                    x1 = 0; y1 = 0; x2 = 239; y2 = 319; Check_Zone(x1, y1, x2, y2);
                    if (mousemove == false && mx >= x1 && mx <= x2 && my >= y1 && my <= y2 && mouseoff == true)
                    {
                        m_done = true;
                        this.ReturnBool = false;
                    }
                }

                if (CheckZoneOn == true)
                {
                    for (t = 0; t <= 190; t++)
                    {
                        x1 = CheckZoneX1[t];
                        x2 = CheckZoneX2[t];
                        y1 = CheckZoneY1[t];
                        y2 = CheckZoneY2[t];
                        RectangleX(x1, y1, x2, y2);                        
                        CheckZoneC = 0;
                    }
                }

                Application.DoEvents();
                Vs2buffer();
            }

            // Data[52] is freed with the box images, so it relies on the pg branch above having
            // loaded it.
            VsGraph.VsFreeData(Data[50]);
            VsGraph.VsFreeData(Data[51]);
            VsGraph.VsFreeData(Data[52]);
            VsGraph.VsRawToBuffer(Data[0]);
            m_done = false;
        }

        /// <summary>
        /// Low-storage notice opened by SavePage2. It shows the message for the current language
        /// over the page and waits for its single button at 105..126 by 228..240. It does not set
        /// ReturnBool.
        /// </summary>
        private void showdialogue_memory()
        {
            Data[50] = VsGraph.VsLoadData(chm + "alldata.vsd", VsGraph.VsGetTabVsd(88), 88);
            Data[51] = VsGraph.VsLoadData(chm + "alldata.vsd", VsGraph.VsGetTabVsd(84), 84);

            while (!m_done)
            {
                // Redrawing the page every frame keeps it visible under the notice.
                VsGraph.VsRawToBuffer(Data[0]);
                this.Show_Layers();

                if (mouseb == false)
                {
                    i_stylet = 0;
                }
                if (i_stylet == 0 && mouseb == true)
                {
                    i_stylet = 2;
                }

                x1 = 105; y1 = 228; x2 = 126; y2 = 240; Check_Zone(x1, y1, x2, y2);
                if (mousemove == false && mx >= x1 && mx <= x2 && my >= y1 && my <= y2 && mouseoff == true)
                {
                    m_done = true;
                }

                if (SoftLanguage == 0)
                {
                    VsGraph.VsSpriteAlphaChannel(Data[50], 0, 45);
                }
                if (SoftLanguage == 1)
                {
                    VsGraph.VsSpriteAlphaChannel(Data[51], 0, 45);
                }

                if (CheckZoneOn == true)
                {
                    for (t = 0; t <= 190; t++)
                    {
                        x1 = CheckZoneX1[t];
                        x2 = CheckZoneX2[t];
                        y1 = CheckZoneY1[t];
                        y2 = CheckZoneY2[t];
                        RectangleX(x1, y1, x2, y2);                        
                        CheckZoneC = 0;
                    }
                }

                Application.DoEvents();
                Vs2buffer();
            }

            // Frees the two message images and shows the page again before control returns to
            // SavePage2.
            VsGraph.VsFreeData(Data[50]);
            VsGraph.VsFreeData(Data[51]);
            VsGraph.VsRawToBuffer(Data[0]);
            m_done = false;
        }

        /// <summary>
        /// Writes the page state to info.vsd, one value per line, 203 lines in all. The order is
        /// CurrentPage, TotalPage and SoftLanguage, then the 100 xpage flags, then the 100 xnpage
        /// numbers. Whatever reads the file back must follow this order.
        /// </summary>
        private void SaveDataInfo()
        {
            string ss = chm + "info.vsd";

            // The file is rewritten only if it already exists. File.CreateText truncates it first,
            // and when the file is absent nothing is written.
            if (File.Exists(ss))
            {
                using (sw = File.CreateText(ss))
                {
                    sw.WriteLine(CurrentPage);
                    sw.WriteLine(TotalPage);
                    sw.WriteLine(SoftLanguage);
                    for (t = 0; t <= 99; t++)
                    {
                        sw.WriteLine(xpage[t]);
                    }

                    for (t = 0; t <= 99; t++)
                    {
                        sw.WriteLine(xnpage[t]);
                    }

                    sw.Close();
                }
            }

        }

        /// <summary>
        /// Writes Data[0] to the current page file only when SaveChange is 1, so an unchanged page
        /// is not rewritten. npage must already name the right file, as set by PageChange.
        /// </summary>
        private void SavePage()
        {
            if (SaveChange == 1)
            {
                // The target is chm plus npage, and the byte count 153604 is passed as given.
                VsGraph.VsSaveData(chm + npage, Data[0], 153604);
            }
        }

        /// <summary>
        /// Free space is read before the save. When it is under 2048000 bytes, the notice is shown,
        /// the page file just written (if SavePage wrote one) is deleted, and error1 is set to 0.
        /// Otherwise error1 is 1.
        /// </summary>
        private void SavePage2()
        {
            // The three counters start at 0 and are filled in by GetDiskFreeSpaceEx for the volume
            // holding chm.
            ulong FreeBytesAvailableToCaller = 0;
            ulong TotalNumberOfBytes = 0;
            ulong TotalNumberOfFreeBytes = 0;

            Folders.GetDiskFreeSpaceEx(chm, ref FreeBytesAvailableToCaller, ref TotalNumberOfBytes, ref TotalNumberOfFreeBytes);

            // The save runs after the measurement, so the figure tested below does not count the
            // bytes just written.
            SavePage();

            // error1 is set on every call, so callers can read it right after the call to see
            // whether the saved file was kept.
            error1 = 1;
            // The test uses the total free bytes on the volume, not the bytes available to the
            // caller.
            if (TotalNumberOfFreeBytes < 2048000)
            {
                error1 = 0;
                // The notice loop blocks until the user closes it; the file removal happens only
                // after that.
                this.showdialogue_memory();
                if (SaveChange == 1)
                    File.Delete(chm + npage);
            }
        }

        /// <summary>
        /// Draws value as three digits at (x, y), taking each digit from Fonts and placing them 8
        /// pixels apart. Negative values show as 000.
        /// </summary>
        private void show_debuging(int x, int y, int value)
        {
            if (value < 0) value = 0;

            x1 = x; y1 = y;
            // For 157: num1 = 1, num2 = (157 - 100) / 10 = 5, num3 = 157 - 150 = 7. The split
            // covers 0..999; for 1234, num1 would be 12 and would be used as the Fonts index.
            num1 = value / 100;
            num2 = (value - (num1 * 100)) / 10;
            num3 = value - (num1 * 100 + num2 * 10);
            for (Int16 i = 0; i < 3; ++i)
            {
                if (i == 0) number = num1;
                if (i == 1) number = num2;
                if (i == 2) number = num3;
                VsGraph.VsSpriteAlphaChannel(Fonts[number], x1 + i * 8, y1);
            }
        }

        /// <summary>
        /// Presents one frame: it counts the frame in fps_c, draws the debug overlay when showfps
        /// is 1, then processes pending messages and calls Vs2buffer.
        /// </summary>
        private void Show_Screen()
        {
            fps_c = fps_c + 1;

            if (showfps == 1)
            {
                // fps goes at (0, 60) and click_and_no_draw just below it at (0, 70). Both are
                // drawn before Vs2buffer, so they appear in this frame.
                show_debuging(0, 60, fps);
                show_debuging(0, 70, click_and_no_draw);
            }

            Application.DoEvents();
            Vs2buffer();
        }

    }
}

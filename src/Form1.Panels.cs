/*
 * Runs the painter's floating tool panels and draws the zoom view, the axis guides and the panel
 * launcher icons. There are panels for axis, stamps, distortion, colour adjustment and pixel
 * value, and each one hit-tests the pointer (mx, my) against rectangles offset from the panel's
 * own position. Most panels keep a *_Set state: 1 shows a small launcher button that a click turns
 * into 2, and 2 shows a movable window whose close box turns it back into 1. All panels share
 * x1..y2 as a scratch rectangle, read i_exit right after each Check_Zone call, and share fclick as
 * a drag lock whose value names the panel being moved. The distortion editor instead runs its own
 * modal loop until save or cancel.
 */
using System;
using System.Drawing;

namespace vspainter
{
    public unsafe partial class Form1 : System.Windows.Forms.Form
    {


#region Axis Settings

        // Axis Settings

        private void Show_Axis_Zone()
        {
            // Launcher stage. It runs only when Zoom_Windows_Nothing is 0, the axis panel is
            // collapsed (Axis_Set 1) and fullscreen_mode is off.
            if (Zoom_Windows_Nothing == 0)
                if (Axis_Set == 1)
                    if (!fullscreen_mode)
                    {
                        //<== Axis Activate
                        x1 = PPOS_Axis_Min_X; y1 = PPOS_Axis_Min_Y - squared_y;
                        // The 32 by 14 launcher rectangle moves up by squared_y, as every launcher
                        // and bottom-bar zone in this file does. With squared_y at 80 the button
                        // is tested 80 pixels higher.
                        x2 = PPOS_Axis_Min_X + 32; y2 = PPOS_Axis_Min_Y + 14 - squared_y;
                        Check_Zone(x1, y1, x2, y2);
                        // Every zone in this file uses this same test. i_exit must be 0 right
                        // after Check_Zone on the same rectangle, and the pointer must also lie
                        // inside the bounds, edges included.
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            // The state change waits for mouseoff. Axis_Windows_jump, by contrast,
                            // is raised on every pass where the pointer is merely over the button.
                            if (mouseoff != false)
                            {
                                // The window stage below tests Axis_Set after this line, so a
                                // launcher click already makes the open window respond in the same
                                // call.
                                Axis_Set = 2;
                            }
                            Axis_Windows_jump = 1;
                        }
                        //-->
                    }

            // Open-window stage. Unlike the launcher, it does not test fullscreen_mode, so an open
            // axis window keeps working in fullscreen.
            if (Zoom_Windows_Nothing == 0)
                if (Axis_Set == 2)
                    if (Zoom_Windows_Nothing == 0)
                    {
                        //<== Close Back To Normal
                        x1 = Axis_Windows_X + 31; y1 = Axis_Windows_Y + 1;
                        // The close box is a 13 by 9 rectangle at the top right of the axis
                        // window.
                        x2 = Axis_Windows_X + 44; y2 = Axis_Windows_Y + 10;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            if (mouseoff != false)
                            {
                                // Nothing returns early after this, so the drag and button code
                                // below is still checked on the pass that collapses the window.
                                Axis_Set = 1;
                            }
                            Axis_Windows_jump = 1;
                        }
                        //-->

                        if (mouseoff)
                            fclick = 0;

                        // fclick has just been cleared whenever mouseoff is true, which ends a
                        // drag of any panel. Check_Zone_Windows then gets the whole window
                        // rectangle, built from the window origin plus PPOS_Axis_Win_Size.
                        Check_Zone_Windows(Axis_Windows_X, Axis_Windows_Y, Axis_Windows_X + PPOS_Axis_Win_Size_X, Axis_Windows_Y + PPOS_Axis_Win_Size_Y);

                        //<== Windows Move
                        x1 = Axis_Windows_X + 2; y1 = Axis_Windows_Y + 2;
                        // Title-bar drag zone. The fclick value 2 marks the axis window as the one
                        // being dragged.
                        x2 = Axis_Windows_X + 43; y2 = Axis_Windows_Y + 14;
                        Check_Zone(x1, y1, x2, y2);
                        if (i_exit == 0)
                        {
                            // The window follows the pointer whenever the lock is 2, even if the
                            // pointer has left the title bar. A fast move therefore keeps dragging
                            // until mouseoff clears fclick.
                            if (fclick == 2)
                            {
                                Axis_Windows_X = mx - Axis_Windows_Move_X;
                                Axis_Windows_Y = my - Axis_Windows_Move_Y;
                                Axis_Windows_jump = 1;
                            }
                            if (mx >= x1 && mx <= x2 && my >= y1 && my <= y2)
                            {
                                if (fclick == 0)
                                {
                                    // The grab offset is stored only on the first pass of a drag,
                                    // while fclick is still 0. Later passes subtract it from mx
                                    // and my. Example: if x1 is 102 and mx is 110, the offset is
                                    // 8; a later mx of 130 puts Axis_Windows_X at 122.
                                    Axis_Windows_Move_X = mx - x1;
                                    Axis_Windows_Move_Y = my - y1;
                                }
                                // While fclick is 2, the button block below is skipped, so
                                // dragging the window never triggers its buttons.
                                fclick = 2;
                                Axis_Windows_jump = 1;
                            }
                        }
                        //-->--

                        if (fclick == 0)
                        {
                            //<== Axis X Select
                            x1 = Axis_Windows_X + 6; y1 = Axis_Windows_Y + 24;
                            // The window's buttons form a two-column grid. The left column spans x
                            // +6..+19 and the right +22..+36; the rows start at y +24 (axis
                            // select), +45 (enable) and +66 (mirror).
                            x2 = Axis_Windows_X + 19; y2 = Axis_Windows_Y + 37;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                if (mouseoff != false)
                                {
                                    // The axis selection pickers open only on mouseoff; hovering
                                    // merely raises the redraw flag.
                                    Show_Axis_Select_ZoneX();
                                }
                                Axis_Windows_jump = 1;
                            }
                            //-->
                            //<== Axis Y Select
                            x1 = Axis_Windows_X + 22; y1 = Axis_Windows_Y + 24;
                            x2 = Axis_Windows_X + 36; y2 = Axis_Windows_Y + 37;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                if (mouseoff != false)
                                {
                                    Show_Axis_Select_ZoneY();
                                }
                                Axis_Windows_jump = 1;
                            }
                            //-->

                            //<== Buffer X Reverse
                            x1 = Axis_Windows_X + 6; y1 = Axis_Windows_Y + 66;
                            x2 = Axis_Windows_X + 19; y2 = Axis_Windows_Y + 79;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                if (mouseoff != false)
                                {
                                    // The horizontal mirror is done by the library on the buffer.
                                    // The painter screen is then refreshed, and SaveChange = 1
                                    // marks the picture as edited.
                                    VsGraph.VsBufferFlipX();
                                    WriteToPainterScreen();
                                    SaveChange = 1;
                                }
                                Axis_Windows_jump = 1;
                            }
                            //-->
                            //<== Buffer Y Reverse
                            x1 = Axis_Windows_X + 22; y1 = Axis_Windows_Y + 66;
                            x2 = Axis_Windows_X + 36; y2 = Axis_Windows_Y + 79;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                if (mouseoff != false)
                                {
                                    // Vertical mirror is done pixel by pixel over the full 240 by
                                    // 320 picture, reading from the saved image Data[0] and
                                    // writing row yf to row 319 - yf. Because it reads from
                                    // Data[0] and not from the buffer it writes, rows are not
                                    // overwritten before they are read.
                                    for (int yf = 0; yf < 320; yf++)
                                    {
                                        for (int xf = 0; xf < 240; xf++)
                                        {
                                            VsGraph.VsPutPixel(xf, 319 - yf, VsGraph.VsGetPixelFromSpriteRaw(Data[0], xf, yf));
                                        }
                                    }
                                    WriteToPainterScreen();
                                    SaveChange = 1;
                                }
                                Axis_Windows_jump = 1;
                            }
                            //-->

                            //<== Enable/Disable Axis X
                            x1 = Axis_Windows_X + 6; y1 = Axis_Windows_Y + 45;
                            x2 = Axis_Windows_X + 19; y2 = Axis_Windows_Y + 58;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                // Toggle: both branches require mouseoff, so Axis_SX flips once
                                // per mouseoff pass over the box. Show_Axis reads Axis_SX both to
                                // draw the guide line and to draw the check mark.
                                if (!Axis_SX)
                                {
                                    if (mouseoff)
                                        Axis_SX = true;
                                }
                                else
                                {
                                    if (mouseoff)
                                        Axis_SX = false;
                                }
                                Axis_Windows_jump = 1;
                            }
                            //-->
                            //<== Enable/Disable Axis Y
                            x1 = Axis_Windows_X + 22; y1 = Axis_Windows_Y + 45;
                            x2 = Axis_Windows_X + 36; y2 = Axis_Windows_Y + 58;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                // Same toggle for Axis_SY, which controls the horizontal guide
                                // line and the right-hand check mark.
                                if (!Axis_SY)
                                {
                                    if (mouseoff)
                                        Axis_SY = true;
                                }
                                else
                                {
                                    if (mouseoff)
                                        Axis_SY = false;
                                }
                                Axis_Windows_jump = 1;
                            }
                            //-->
                        }
                    }
        }

#endregion


#region Stamps Settings

        // Stamps Settings

        private void Show_Stamp_Zone()
        {
            // Same launcher pattern for the stamp panel, with W3_Set as its 1/2 state.
            if (Zoom_Windows_Nothing == 0)
                if (W3_Set == 1)
                    if (!fullscreen_mode)
                    {
                        //<== Stamps Activate
                        x1 = PPOS_Stamp_Min_X; y1 = PPOS_Stamp_Min_Y - squared_y;
                        x2 = PPOS_Stamp_Min_X + 32; y2 = PPOS_Stamp_Min_Y + 14 - squared_y;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            if (mouseoff != false)
                            {
                                W3_Set = 2;
                            }
                            W3_Windows_jump = 1;
                        }
                        //-->
                    }

            if (Zoom_Windows_Nothing == 0)
                if (W3_Set == 2)
                    if (Zoom_Windows_Nothing == 0)
                    {
                        //<== Close Back To Normal
                        x1 = W3_Windows_X + 42; y1 = W3_Windows_Y + 1;
                        // The close box sits at +42..+57, since the stamp window is wider than the
                        // axis window.
                        x2 = W3_Windows_X + 57; y2 = W3_Windows_Y + 10;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            if (mouseoff != false)
                            {
                                W3_Set = 1;
                            }
                            W3_Windows_jump = 1;
                        }
                        //-->

                        if (mouseoff)
                            fclick = 0;

                        // Same window-rectangle call as the other panels, using
                        // PPOS_Stamp_Win_Size.
                        Check_Zone_Windows(W3_Windows_X, W3_Windows_Y, W3_Windows_X + PPOS_Stamp_Win_Size_X, W3_Windows_Y + PPOS_Stamp_Win_Size_Y);

                        //<== Windows Move
                        x1 = W3_Windows_X + 2; y1 = W3_Windows_Y + 2;
                        x2 = W3_Windows_X + 55; y2 = W3_Windows_Y + 14;
                        Check_Zone(x1, y1, x2, y2);
                        if (i_exit == 0)
                        {
                            // Drag lock value 3 belongs to the stamp window. The mechanics match
                            // the axis window, with a title bar 53 pixels wide.
                            if (fclick == 3)
                            {
                                W3_Windows_X = mx - W3_Windows_Move_X;
                                W3_Windows_Y = my - W3_Windows_Move_Y;
                                W3_Windows_jump = 1;
                            }
                            if (mx >= x1 && mx <= x2 && my >= y1 && my <= y2)
                            {
                                if (fclick == 0)
                                {
                                    W3_Windows_Move_X = mx - x1;
                                    W3_Windows_Move_Y = my - y1;
                                }
                                fclick = 3;
                                W3_Windows_jump = 1;
                            }
                        }
                        //-->--

                        if (fclick == 0)
                        {
                            //<== Location Enable
                            x1 = W3_Windows_X + 30; y1 = W3_Windows_Y + 17;
                            // The location button is 20 by 13 at the window's top right. It opens
                            // Show_Stamp_Select_Location only on mouseoff.
                            x2 = W3_Windows_X + 50; y2 = W3_Windows_Y + 30;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                if (mouseoff != false)
                                {
                                    Show_Stamp_Select_Location();
                                }
                                W3_Windows_jump = 1;
                            }
                            //-->

                            //<== Brush Enable (0)
                            x1 = W3_Windows_X + 7; y1 = W3_Windows_Y + 41;
                            // Six stamp buttons sit in a 3 by 2 grid. Unlike most buttons here,
                            // they select as soon as the pointer is over them, without waiting for
                            // mouseoff. Button n sets CurrentBrush to 80 + n and Stamp_used to n +
                            // 1; for example, the bottom middle button (4) gives 84 and 5.
                            x2 = W3_Windows_X + 20; y2 = W3_Windows_Y + 54;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                // Stamp brushes are numbered 80 and up. The check at the end of
                                // this method relies on that numbering.
                                CurrentBrush = 80;
                                Stamp_used = 1;
                                W3_Windows_jump = 1;
                            }
                            //-->
                            //<== Brush Enable (1)
                            x1 = W3_Windows_X + 22; y1 = W3_Windows_Y + 41;
                            x2 = W3_Windows_X + 35; y2 = W3_Windows_Y + 54;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                CurrentBrush = 81;
                                Stamp_used = 2;
                                W3_Windows_jump = 1;
                            }
                            //-->
                            //<== Brush Enable (2)
                            x1 = W3_Windows_X + 38; y1 = W3_Windows_Y + 41;
                            x2 = W3_Windows_X + 52; y2 = W3_Windows_Y + 54;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                CurrentBrush = 82;
                                Stamp_used = 3;
                                W3_Windows_jump = 1;
                            }
                            //-->
                            //<== Brush Enable (3)
                            x1 = W3_Windows_X + 7; y1 = W3_Windows_Y + 66;
                            x2 = W3_Windows_X + 20; y2 = W3_Windows_Y + 79;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                CurrentBrush = 83;
                                Stamp_used = 4;
                                W3_Windows_jump = 1;
                            }
                            //-->
                            //<== Brush Enable (4)
                            x1 = W3_Windows_X + 22; y1 = W3_Windows_Y + 66;
                            x2 = W3_Windows_X + 36; y2 = W3_Windows_Y + 79;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                CurrentBrush = 84;
                                Stamp_used = 5;
                                W3_Windows_jump = 1;
                            }
                            //-->
                            //<== Brush Enable (5)
                            x1 = W3_Windows_X + 38; y1 = W3_Windows_Y + 66;
                            x2 = W3_Windows_X + 52; y2 = W3_Windows_Y + 79;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                CurrentBrush = 85;
                                Stamp_used = 6;
                                W3_Windows_jump = 1;
                            }
                            //-->
                        }
                    }

            // This runs on every call, whatever the panel state. Once CurrentBrush drops below 80
            // (a non-stamp brush chosen elsewhere), Stamp_used goes back to 0.
            if (CurrentBrush < 80)
                Stamp_used = 0;
        }

#endregion


#region Distorsion Settings

        // Distorsion Settings

        private void Show_Distorsion_Zone()
        {
            // ld holds the dd_x/dd_y index of the grabbed handle, and ld2 is 1 while a handle is
            // grabbed. Both are locals and are cleared at the end of each loop pass.
            int ld = 0, ld2 = 0;

            //<== Enable Settings Windows
            x1 = PPOS_Dist_Min_X; y1 = PPOS_Dist_Min_Y - squared_y;
            // Launcher for the distortion editor. Unlike the other panels, it is not gated by
            // Zoom_Windows_Nothing, fullscreen_mode or a Set state.
            x2 = PPOS_Dist_Min_X + 32; y2 = PPOS_Dist_Min_Y + 14 - squared_y;
            Check_Zone(x1, y1, x2, y2);
            // dd_z is reset on every call and then serves as the running index while the grid and
            // the sprites are built.
            dd_z = 0;
            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
            {
                if (mouseoff != false)
                {
                    bool ddloop = true;

                    //<== Make Distorsion Array
                    VsGraph.VsRawToBuffer(Data[0]);
                    // The grid has 9 by 9 control points, stored at index col + row * 9 with
                    // position (col * 30, row * 40), so it covers 0..240 by 0..320. Example: index
                    // 21 is row 2, column 3, at (90, 80).
                    for (int indld1 = 0; indld1 < 9; indld1++)
                        for (int indld2 = 0; indld2 < 9; indld2++)
                        {
                            dd_x[dd_z] = indld2 * 30;
                            dd_y[dd_z] = indld1 * 40;
                            dd_z += 1;
                        }

                    //<== Make Distorsion Sprite
                    dd_z = 0;
                    for (int indld1 = 0; indld1 < 8; indld1++)
                        for (int indld2 = 0; indld2 < 8; indld2++)
                        {
                            // Each of the 64 cells (30 by 40) is cut into DistSpr[col + row * 8].
                            // The previous sprite in the slot is freed first because the slot is
                            // rebuilt on every entry. This index is 8 wide, while the grid index
                            // is 9 wide.
                            VsGraph.VsFreeData(DistSpr[dd_z]);
                            DistSpr[dd_z] = VsGraph.VsGetSprite(indld2 * 30, indld1 * 40, 30 + indld2 * 30, 40 + indld1 * 40);
                            dd_z += 1;
                        }
                    //-->

                    while (ddloop)
                    {
                        dd_z = 0;
                        for (int indld1 = 0; indld1 <= 7; indld1++)
                            for (int indld2 = 0; indld2 <= 7; indld2++)
                            {
                                dd_z += 1;
                            }

                        //<== Make Rectangle
                        dd_z = 0;
                        for (int indld1 = 0; indld1 <= 7; indld1++)
                            for (int indld2 = 0; indld2 <= 7; indld2++)
                            {
                                // Cell i = col + row * 9 is outlined from its corners i
                                // (top-left), i + 1 (top-right), i + 9 (bottom-left) and i + 10
                                // (bottom-right). Example: cell 0 uses points 0, 1, 9 and 10,
                                // which are (0,0), (30,0), (0,40) and (30,40).
                                Rect4point(dd_x[indld2 + indld1 * 9], dd_y[indld2 + indld1 * 9], dd_x[1 + indld2 + indld1 * 9], dd_y[1 + indld2 + indld1 * 9], dd_x[9 + indld2 + indld1 * 9], dd_y[9 + indld2 + indld1 * 9], dd_x[10 + indld2 + indld1 * 9], dd_y[10 + indld2 + indld1 * 9]);
                                dd_z += 1;
                            }
                        //-->

                        //<== Make Points
                        dd_z = 0;
                        // Only the 7 by 7 interior points get handles: index 10 + col + row * 9,
                        // which covers grid rows and columns 1..7. The border points never move,
                        // so the picture's edges stay fixed. The first handle is index 10, at (30,
                        // 40).
                        for (int indld1 = 0; indld1 <= 6; indld1++)
                            for (int indld2 = 0; indld2 <= 6; indld2++)
                            {
                                // Each handle box reaches 4 pixels around the point. The hit test
                                // below widens it by 5 more, giving 9 pixels each side.
                                x1 = dd_x[10 + indld2 + indld1 * 9] - 4; y1 = dd_y[10 + indld2 + indld1 * 9] - 4;
                                x2 = dd_x[10 + indld2 + indld1 * 9] + 4; y2 = dd_y[10 + indld2 + indld1 * 9] + 4;
                                Check_Zone(x1, y1, x2, y2);
                                // mouseoff drops any grab before the follow step. A handle
                                // therefore never moves on a mouseoff pass.
                                if (mouseoff)
                                {
                                    ld2 = 0;
                                    ld = 0;
                                }
                                // Once a handle is grabbed in this pass, it is moved to the
                                // pointer again on each later iteration of the scan.
                                if (ld2 == 1)
                                {
                                    dd_x[ld] = mx;
                                    dd_y[ld] = my;
                                }
                                // A handle is grabbed only while ld2 is 0, so the first handle
                                // found in scan order wins. Overlapping handles later in the scan
                                // are ignored for this pass.
                                if (ld2 == 0)
                                    if (mx >= x1 - 5 && mx <= x2 + 5 && my >= y1 - 5 && my <= y2 + 5)
                                    {
                                        if (mouseoff)
                                            ld2 = 0;
                                        if (ld2 == 0)
                                        {
                                            ld = 10 + indld2 + indld1 * 9;
                                            ld2 = 1;
                                        }
                                    }

                                //<== (Bad Way) Show Points
                                VsGraph.VsDrawLine(x1, y1, x2, y2, 0xf800);
                                VsGraph.VsDrawLine(x2, y1, x1, y2, 0xf800);
                                //-->

                                dd_z += 1;
                            }
                        //-->

                        if (ld2 == 1)
                        {
                            // After the scan, the grabbed point is moved to the pointer and ld2 is
                            // cleared. The point now sits under the pointer, so the next pass
                            // grabs it again; that is what carries a drag from pass to pass.
                            dd_x[ld] = mx;
                            dd_y[ld] = my;
                        }
                        ld2 = 0;

                        //<== Save Modifications
                        x1 = 202; y1 = 303 - squared_y;
                        x2 = 239; y2 = 319 - squared_y;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            if (mouseoff != false)
                            {
                                dd_z = 0;
                                for (int indld1 = 0; indld1 <= 7; indld1++)
                                    for (int indld2 = 0; indld2 <= 7; indld2++)
                                    {
                                        // Each stored cell sprite is warped into its moved quad.
                                        // The corners are passed as top-left, top-right,
                                        // bottom-right (i + 10), bottom-left (i + 9), which
                                        // differs from the order Rect4point takes. dd_z advances
                                        // in step with the loops to pick DistSpr in the same
                                        // 8-wide order used when cutting.
                                        VsGraph.VsSpriteDistorsion(dd_x[indld2 + indld1 * 9], dd_y[indld2 + indld1 * 9], dd_x[1 + indld2 + indld1 * 9], dd_y[1 + indld2 + indld1 * 9], dd_x[10 + indld2 + indld1 * 9], dd_y[10 + indld2 + indld1 * 9], dd_x[9 + indld2 + indld1 * 9], dd_y[9 + indld2 + indld1 * 9], DistSpr[dd_z]);
                                        dd_z += 1;
                                    }
                                // After warping all 64 cells, the painter screen is refreshed and
                                // the edit is flagged in SaveChange before the loop ends.
                                WriteToPainterScreen();
                                SaveChange = 1;

                                ddloop = false;
                            }
                        }
                        //-->

                        //<== Exit Windows Without Save
                        x1 = 162; y1 = 303 - squared_y;
                        x2 = 195; y2 = 319 - squared_y;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            if (mouseoff != false)
                            {
                                // Cancel only ends the loop. The moved points stay in dd_x/dd_y,
                                // but the grid is rebuilt as a regular grid on the next entry.
                                ddloop = false;
                            }
                        }
                        //-->

                        //<== Set All to Default
                        x1 = 2; y1 = 303 - squared_y;
                        x2 = 35; y2 = 313 - squared_y;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            if (mouseoff != false)
                            {
                                dd_z = 0;
                                // Reset puts every point, including the interior handles, back on
                                // the regular 30 by 40 grid used at entry.
                                for (int indld1 = 0; indld1 < 9; indld1++)
                                    for (int indld2 = 0; indld2 < 9; indld2++)
                                    {
                                        dd_x[dd_z] = indld2 * 30;
                                        dd_y[dd_z] = indld1 * 40;
                                        dd_z += 1;
                                    }
                            }
                        }
                        //-->

                        //<== Show Windows
                        VsGraph.VsSpriteAlphaChannel(GData[11], 0, 301);
                        VsGraph.VsSpriteAlphaChannel(GData[13], 200, 301);
                        VsGraph.VsSpriteAlphaChannel(GData[14], 160, 301);
                        Show_Screen();
                        //-->
                    }
                }
            }
            //-->
        }

#endregion


#region Colors Settings

        // Colors Settings

        private void Show_Color_Zone()
        {
            // Same launcher pattern for the colour-adjust panel, with W4_Set as its state.
            if (Zoom_Windows_Nothing == 0)
                if (W4_Set == 1)
                    if (!fullscreen_mode)
                    {
                        //<== Enable Colors Settings Windows
                        x1 = PPOS_Pal_Min_X; y1 = PPOS_Pal_Min_Y - squared_y;
                        x2 = PPOS_Pal_Min_X + 32; y2 = PPOS_Pal_Min_Y + 14 - squared_y;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            if (mouseoff != false)
                            {
                                W4_Set = 2;
                            }
                            W4_Windows_jump = 1;
                        }
                        //-->
                    }

            if (Zoom_Windows_Nothing == 0)

                if (W4_Set == 2)
                    if (Zoom_Windows_Nothing == 0)
                    {
                        //<== Close Back To Normal
                        x1 = W4_Windows_X + 36; y1 = W4_Windows_Y;
                        // This close box starts at the window's top edge (y + 0) rather than one
                        // pixel below it.
                        x2 = W4_Windows_X + 51; y2 = W4_Windows_Y + 10;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            if (mouseoff != false)
                            {
                                W4_Set = 1;
                            }
                            W4_Windows_jump = 1;
                        }
                        //-->

                        if (mouseoff)
                            fclick = 0;

                        // Window rectangle for the colour panel, built from PPOS_Pal_Win_Size.
                        Check_Zone_Windows(W4_Windows_X, W4_Windows_Y, W4_Windows_X + PPOS_Pal_Win_Size_X, W4_Windows_Y + PPOS_Pal_Win_Size_Y);

                        //<== Windows Move
                        x1 = W4_Windows_X + 1; y1 = W4_Windows_Y + 1;
                        x2 = W4_Windows_X + 37; y2 = W4_Windows_Y + 15;
                        Check_Zone(x1, y1, x2, y2);
                        if (i_exit == 0)
                        {
                            // Drag lock value 4 belongs to the colour window. The title bar spans
                            // x +1..+37.
                            if (fclick == 4)
                            {
                                W4_Windows_X = mx - W4_Windows_Move_X;
                                W4_Windows_Y = my - W4_Windows_Move_Y;
                                W4_Windows_jump = 1;
                            }
                            if (mx >= x1 && mx <= x2 && my >= y1 && my <= y2)
                            {
                                if (fclick == 0)
                                {
                                    W4_Windows_Move_X = mx - x1;
                                    W4_Windows_Move_Y = my - y1;
                                }
                                fclick = 4;
                                W4_Windows_jump = 1;
                            }
                        }
                        //-->--

                        if (fclick == 0)
                        {
                            //<== Adjust Lightning
                            x1 = W4_Windows_X + PPOS_Color_Win_Lum_X1;
                            y1 = W4_Windows_Y + PPOS_Color_Win_Lum_Y1;
                            x2 = W4_Windows_X + PPOS_Color_Win_Lum_X2;
                            y2 = W4_Windows_Y + PPOS_Color_Win_Lum_Y2;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                if (mouseoff != false)
                                {
                                    Show_Adjust_Lightning();
                                }
                                W4_Windows_jump = 1;
                            }
                            //-->
                            //<== Adjust Contrast
                            x1 = W4_Windows_X + PPOS_Color_Win_Cont_X1;
                            y1 = W4_Windows_Y + PPOS_Color_Win_Cont_Y1;
                            x2 = W4_Windows_X + PPOS_Color_Win_Cont_X2;
                            y2 = W4_Windows_Y + PPOS_Color_Win_Cont_Y2;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                if (mouseoff != false)
                                {
                                    Show_Adjust_Contrast();
                                }
                                W4_Windows_jump = 1;
                            }
                            //-->
                            //<== Adjust RGB
                            x1 = W4_Windows_X + PPOS_Color_Win_RGB_X1;
                            y1 = W4_Windows_Y + PPOS_Color_Win_RGB_Y1;
                            x2 = W4_Windows_X + PPOS_Color_Win_RGB_X2;
                            y2 = W4_Windows_Y + PPOS_Color_Win_RGB_Y2;
                            Check_Zone(x1, y1, x2, y2);
                            if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                            {
                                if (mouseoff != false)
                                {
                                    Show_Adjust_RGB();
                                }
                                W4_Windows_jump = 1;
                            }
                            //-->
                        }
                    }
        }

#endregion


#region Pixel Selections

        // Pixel Selections

        private void Show_Palette_Zone()
        {
            // Same launcher pattern for the pixel-value panel, with W5_Set as its state.
            if (Zoom_Windows_Nothing == 0)
                if (W5_Set == 1)
                    if (!fullscreen_mode)
                    {
                        //<== Enable Pixel Settings Windows
                        x1 = PPOS_Color_Min_X; y1 = PPOS_Color_Min_Y - squared_y;
                        x2 = PPOS_Color_Min_X + 32; y2 = PPOS_Color_Min_Y + 14 - squared_y;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            if (mouseoff != false)
                            {
                                W5_Set = 2;
                            }
                            W5_Windows_jump = 1;
                        }
                        //-->
                    }
            if (Zoom_Windows_Nothing == 0)
                if (W5_Set == 2)
                    if (Zoom_Windows_Nothing == 0)
                    {
                        //<== Close Process
                        x1 = W5_Windows_X + 55; y1 = W5_Windows_Y + 1;
                        // Close box at +55..+70, the widest of the panels.
                        x2 = W5_Windows_X + 70; y2 = W5_Windows_Y + 10;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            if (mouseoff != false)
                            {
                                W5_Set = 1;
                            }
                            W5_Windows_jump = 1;
                        }
                        //-->

                        if (mouseoff)
                            fclick = 0;

                        // Window rectangle for the pixel panel, built from PPOS_Color_Win_Size.
                        Check_Zone_Windows(W5_Windows_X, W5_Windows_Y, W5_Windows_X + PPOS_Color_Win_Size_X, W5_Windows_Y + PPOS_Color_Win_Size_Y);

                        //<== Set to Vs Pixel
                        x1 = W5_Windows_X + 6; y1 = W5_Windows_Y + 28;
                        // The three mode buttons set Palette_Win to 0, 1 or 2 on hover, without
                        // mouseoff. They sit before the drag code and outside the fclick == 0
                        // block, so they are tested even while a panel is being dragged.
                        x2 = W5_Windows_X + 19; y2 = W5_Windows_Y + 41;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            Palette_Win = 0;
                            W5_Windows_jump = 1;
                        }
                        //-->
                        //<== Set to On Screen
                        x1 = W5_Windows_X + 21; y1 = W5_Windows_Y + 28;
                        x2 = W5_Windows_X + 35; y2 = W5_Windows_Y + 41;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            Palette_Win = 1;
                            W5_Windows_jump = 1;
                        }
                        //-->
                        //<== Set to Double
                        x1 = W5_Windows_X + 37; y1 = W5_Windows_Y + 28;
                        x2 = W5_Windows_X + 51; y2 = W5_Windows_Y + 41;
                        Check_Zone(x1, y1, x2, y2);
                        if ((i_exit == 0) && (mx >= x1 && mx <= x2 && my >= y1 && my <= y2))
                        {
                            Palette_Win = 2;
                            W5_Windows_jump = 1;
                        }
                        //-->

                        //<== Windows Move
                        x1 = W5_Windows_X + 4; y1 = W5_Windows_Y;
                        // The title bar spans x +4..+68 from the top edge, overlapping the close
                        // box at +55..+70.
                        x2 = W5_Windows_X + 68; y2 = W5_Windows_Y + 15;
                        Check_Zone(x1, y1, x2, y2);
                        if (i_exit == 0)
                        {
                            // Drag lock value 5 belongs to the pixel window.
                            if (fclick == 5)
                            {
                                W5_Windows_X = mx - W5_Windows_Move_X;
                                W5_Windows_Y = my - W5_Windows_Move_Y;
                                W5_Windows_jump = 1;
                            }
                            if (mx >= x1 && mx <= x2 && my >= y1 && my <= y2)
                            {
                                if (fclick == 0)
                                {
                                    W5_Windows_Move_X = mx - x1;
                                    W5_Windows_Move_Y = my - y1;
                                }
                                fclick = 5;
                                W5_Windows_jump = 1;
                            }
                        }
                        //-->--

                        if (fclick == 0)
                        {
                            //<== Update Values
                            RC1 = Pickup_color;
                            // Pickup_color is split as 5-6-5 bits: RV1 is the top 5 bits, RV2 the
                            // middle 6, RV3 the low 5. RV2 is then halved so all three are 0..31.
                            // Example: 63488 gives RV1 31, RV2 0, RV3 0.
                            RV1 = (RC1 >> 11); RC1 = (RC1 % 2048);
                            RV2 = (RC1 >> 05); RV3 = (RC1 % 32);
                            RV2 = (RV2 / 2);
                            // Value_RGB_Windows is called once per channel, each row 14 pixels
                            // lower. Its result is read back from Rvalue right after each call, so
                            // the calls must stay in this order.
                            Value_RGB_Windows(W5_Windows_X, W5_Windows_Y, RV1); RV1 = Rvalue;
                            Value_RGB_Windows(W5_Windows_X, W5_Windows_Y + 14, RV2); RV2 = Rvalue;
                            // The line after these calls rebuilds the colour as RV3 + RV2 * 64 +
                            // RV1 * 2048, doubling the 5-bit middle field back into 6 bits.
                            // Example: 2016 decodes to RV2 31 and rebuilds as 1984, so the lowest
                            // middle bit comes back as 0.
                            Value_RGB_Windows(W5_Windows_X, W5_Windows_Y + 28, RV3); RV3 = Rvalue;
                            //--> Update Values------
                            Pickup_color = (RV3 + (RV2 * 2 * 32) + (RV1 * 2048));
                        }
                    }

        }

#endregion

#region Zoom Deployer <<<<< Belongs to DrawScreenLoop, it care the Zoom >>>>>

        /// <summary>
        /// Draws the zoom. At factor 1 only the launcher icon is drawn. Above 1, with
        /// Zoom_Windows_Active at 1, it clamps the view, scales the chosen region of the picture to
        /// the full 240 by 320 and draws the zoom window with a position marker.
        /// </summary>
        private void Show_Zoom()
        {
            //<== Zoom Activate
            if (Zoom_Factor == 1)
                if (Zoom_Windows_Nothing == 0)
                    if (!fullscreen_mode)
                        VsGraph.VsSpriteAlphaChannel(GData[1], PPOS_Zoom_Min_X, PPOS_Zoom_Min_Y - squared_y);
            //-->

            if (Zoom_Factor > 1)
            {
                if (Zoom_Windows_Active == 1)
                {
                    //<== Zoom Unit
                    if (Zoom_X < 0)
                        Zoom_X = 0;
                    if (Zoom_Y < 0)
                        Zoom_Y = 0;
                    // Each Zoom_X/Zoom_Y unit is 6 pixels, so the limits keep x + width within
                    // 240. For factor 4, Zoom_X 30 gives 180 + 60 = 240 and Zoom_Y 40 gives 240 +
                    // 80 = 320. For factor 8, the limits of 35 and 45 give 210 + 30 and 270 + 40.
                    if (Zoom_Factor == 2)
                    {
                        if (Zoom_X > 20)
                            Zoom_X = 20;
                        if (Zoom_Y > 25)
                            Zoom_Y = 25;
                    }
                    if (Zoom_Factor == 4)
                    {
                        if (Zoom_X > 30)
                            Zoom_X = 30;
                        if (Zoom_Y > 40)
                            Zoom_Y = 40;
                    }
                    if (Zoom_Factor == 8)
                    {
                        if (Zoom_X > 35)
                            Zoom_X = 35;
                        if (Zoom_Y > 45)
                            Zoom_Y = 45;
                    }
                    Zoom_XF = Zoom_X * 6;
                    Zoom_YF = Zoom_Y * 6;
                    // Savej[2] is filled before the scaled image is drawn below, and it is drawn
                    // inside the zoom window later in this method.
                    VsGraph.VsGetSpriteBuffer(Savej[2]);
                    //-->

                    //<== Zoom Unit
                    if (Zoom_Factor == 2)
                    {
                        // Factor 2 takes a 120 by 160 region, factor 4 takes 60 by 80 and factor 8
                        // takes 30 by 40, so each scales to the same 240 by 320. Scaling happens
                        // only when squared_y is 0 or 80.
                        Savej[0] = VsGraph.VsGetSprite(Zoom_XF, Zoom_YF, Zoom_XF + 120, Zoom_YF + 160);
                        if (squared_y == 0)
                            VsGraph.VsSpriteScaleFast(Savej[0], 2);
                        if (squared_y == 80)
                            VsGraph.VsSpriteScaleFast(Savej[0], 2);
                        // Savej[0] is cut anew on every call and freed right after scaling.
                        VsGraph.VsFreeData(Savej[0]);
                    }
                    if (Zoom_Factor == 4)
                    {
                        Savej[0] = VsGraph.VsGetSprite(Zoom_XF, Zoom_YF, Zoom_XF + 60, Zoom_YF + 80);
                        if (squared_y == 0)
                            VsGraph.VsSpriteScaleFast(Savej[0], 4);
                        if (squared_y == 80)
                            VsGraph.VsSpriteScaleFast(Savej[0], 4);
                        VsGraph.VsFreeData(Savej[0]);
                    }
                    if (Zoom_Factor == 8)
                    {
                        Savej[0] = VsGraph.VsGetSprite(Zoom_XF, Zoom_YF, Zoom_XF + 30, Zoom_YF + 40);
                        if (squared_y == 0)
                            VsGraph.VsSpriteScaleFast(Savej[0], 8);
                        if (squared_y == 80)
                            VsGraph.VsSpriteScaleFast(Savej[0], 8);
                        VsGraph.VsFreeData(Savej[0]);
                    }
                    //-->

                    //<== Zoom Button
                    if (Zoom_Windows_Nothing == 0)
                    {
                        //<== Zoom Windows
                        VsGraph.VsSpriteAlphaChannel(GData[3], Zoom_Windows_X - 1, Zoom_Windows_Y - 1);
                        VsGraph.VsSprite(Savej[2], Zoom_Windows_X + 5, Zoom_Windows_Y + 35);

                        // The GData[4] marker sits over the button of the current factor, at x +6,
                        // +22 or +39.
                        if (Zoom_Factor == 2)
                            VsGraph.VsSpriteAlphaChannel(GData[4], Zoom_Windows_X + 6, Zoom_Windows_Y + 17);
                        if (Zoom_Factor == 4)
                            VsGraph.VsSpriteAlphaChannel(GData[4], Zoom_Windows_X + 22, Zoom_Windows_Y + 17);
                        if (Zoom_Factor == 8)
                            VsGraph.VsSpriteAlphaChannel(GData[4], Zoom_Windows_X + 39, Zoom_Windows_Y + 17);

                        // The outline around the thumbnail is 65 pixels tall when squared_y is 0
                        // and 54 when it is 80.
                        if (squared_y == 0)
                            VsGraph.VsDrawRect(Zoom_Windows_X + 4, Zoom_Windows_Y + 34, Zoom_Windows_X + 4 + 49, Zoom_Windows_Y + 34 + 65, 0);
                        if (squared_y == 80)
                            VsGraph.VsDrawRect(Zoom_Windows_X + 4, Zoom_Windows_Y + 34, Zoom_Windows_X + 4 + 49, Zoom_Windows_Y + 34 + 54, 0);
                        //-->

                        //<== Zoom Calc Position
                        Zoom_XF = (Zoom_X + 1) / 5;
                        Zoom_YF = (Zoom_Y + 1) / 5;
                        int Zoom_val_x = Zoom_X + Zoom_Windows_X + 5 + Zoom_XF;
                        int Zoom_val_y = Zoom_Y + Zoom_Windows_Y + 35 + Zoom_YF;
                        int Zoom_val_x2 = Zoom_X + Zoom_Windows_X + 5 - 1 + Zoom_XF + 240 / Zoom_Factor / 5;
                        // The marker height is 320 / factor / 5 (32 at factor 2), or 240 / factor
                        // / 5 (24 at factor 2) when squared_y is 80.
                        int Zoom_val_y2 = Zoom_Y + Zoom_Windows_Y + 35 - 1 + Zoom_YF + 320 / Zoom_Factor / 5;
                        if (squared_y == 0)
                            Zoom_val_y2 = Zoom_Y + Zoom_Windows_Y + 35 - 1 + Zoom_YF + 320 / Zoom_Factor / 5;
                        if (squared_y == 80)
                            Zoom_val_y2 = Zoom_Y + Zoom_Windows_Y + 35 - 1 + Zoom_YF + 240 / Zoom_Factor / 5;
                        // Two nested rectangles, 2 and 1 pixels outside the marked area, draw a
                        // 2-pixel border.
                        VsGraph.VsDrawRect(Zoom_val_x - 2, Zoom_val_y - 2, Zoom_val_x2 + 2, Zoom_val_y2 + 2, 0xf800);
                        VsGraph.VsDrawRect(Zoom_val_x - 1, Zoom_val_y - 1, Zoom_val_x2 + 1, Zoom_val_y2 + 1, 0xf800);
                        //-->--
                    }

                }
            }
        }

#endregion

#region Axis Deployer <<<<< Belongs to DrawScreenLoop Axis Settings >>>>>

        /// <summary>
        /// Guide lines are drawn only at zoom factor 1: a full-height vertical line at Axis_X when
        /// Axis_SX is on and a full-width horizontal line at Axis_Y when Axis_SY is on, both with
        /// value 31. The panel itself appears as the launcher icon in state 1 or as the window in
        /// state 2.
        /// </summary>
        private void Show_Axis()
        {
            //<== Axis Activate
            if (Zoom_Factor == 1)
            {
                if (Axis_SX)
                    VsGraph.VsDrawLine(Axis_X, 0, Axis_X, 320, 31);
                if (Axis_SY)
                    VsGraph.VsDrawLine(0, Axis_Y, 240, Axis_Y, 31);

            }
            //-->

            if (Axis_Set == 1)
                if (Zoom_Windows_Nothing == 0)
                    if (!fullscreen_mode)
                        VsGraph.VsSpriteAlphaChannel(GData[0], PPOS_Axis_Min_X, PPOS_Axis_Min_Y - squared_y);
            // The open window is drawn one pixel up and left of its origin. A GData[4] check mark
            // is placed over each enabled axis toggle, at +5 or +21 and +44.
            if (Axis_Set == 2)
                if (Zoom_Windows_Nothing == 0)
                {
                    // <== Axis Windows
                    VsGraph.VsSpriteAlphaChannel(GData[2], Axis_Windows_X - 1, Axis_Windows_Y - 1);
                    if (Axis_SX)
                        VsGraph.VsSpriteAlphaChannel(GData[4], Axis_Windows_X + 5, Axis_Windows_Y + 44);
                    if (Axis_SY)
                        VsGraph.VsSpriteAlphaChannel(GData[4], Axis_Windows_X + 21, Axis_Windows_Y + 44);
                    //-->
                }
        }
#endregion

#region Show Distorsion <<<<< Belongs to DrawScreenLoop Zoom Settings >>>>>

        /// <summary>
        /// Draws the distortion launcher icon whenever no zoom window is present, with the same
        /// squared_y shift as its hit zone.
        /// </summary>
        private void Show_Distorsion()
        {
            if (Zoom_Windows_Nothing == 0)
                VsGraph.VsSpriteAlphaChannel(GData[12], PPOS_Dist_Min_X, PPOS_Dist_Min_Y - squared_y);
        }
#endregion
    }
}

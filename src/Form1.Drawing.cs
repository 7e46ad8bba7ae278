/*
 * Paints onto a canvas with rows of 240 pixels, where each pixel is a 16-bit value packed as 5
 * bits red, 6 green and 5 blue (red times 2048, plus green times 32, plus blue). The stroke
 * methods line, Finger, Blur and ShiftChannels all walk from a start point toward an end point
 * with the same integer stepping, and at each step they stamp a sprite, a grabbed region or a
 * filtered patch. line hands special brushes 0 to 2 to the per-dab filters NoDark, NoLight and
 * NoGray. Blur, Blur2 and ShiftChannels mark each pixel they write in Mask and skip pixels already
 * marked. The stroke methods do nothing while jumper is nonzero, and the Show_Numbers methods draw
 * counters from digit sprites.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace vspainter
{
    public partial class Form1 : Form
    {

        //////////////////////////////////////////////////
        //Программа рисования
        //////////////////////////////////////////////////

        #region Программа рисования

        /// <summary>
        /// Нарисовать линию инструментом
        /// </summary>
        /// <param name="startx">Начальная координата X</param>
        /// <param name="starty">Начальная координата Y</param>
        /// <param name="endx">Конечная координата X</param>
        /// <param name="endy">Конечная координата Y</param>
        /// <param name="color">Ционстанта цет</param>
        void line(int startx, int starty, int endx, int endy, int color)
        {
            // steps is the longer of |dx| and |dy|. It sets both the number of passes and the
            // threshold of the error accumulators below.
            int steps;
            int dx, dy;

            // m1 and m2 are the error accumulators for x and y. Each pass adds that axis's
            // distance, and whenever the total passes steps the axis moves by one spacing.
            int m1 = 0;
            int m2 = 0;
            int pk1, pk2;
            // s is the dab spacing in pixels, picked from a brush table below. w is the first
            // value of the loop counter t. An active stamp forces both to 3.
            int s = 0;
            int w = 1;
            // Both x ends are shifted one pixel left before anything else, so the bounds test and
            // every dab position use the shifted value. y is not shifted.
            startx -= 1;
            endx -= 1;
            // cloud_wait counts calls modulo 4 (1, 2, 3, 0, 1, ...), so special brush 5 below
            // paints on only one call in four.
            cloud_wait += 1;
            if (cloud_wait == 4)
            {
                cloud_wait = 0;
            }

            // A start point outside -64..240 in x or -64..320 in y, or a nonzero jumper, makes the
            // call draw nothing. The end point is not tested.
            int Bad = 0;
            if (startx < -64) { Bad = 1; }
            if (starty < -64) { Bad = 1; }
            if (startx > 240) { Bad = 1; }
            if (starty > 320) { Bad = 1; }
            if ((Bad == 0) && (jumper == 0))
            {
                dx = endx - startx;
                dy = endy - starty;
                // The spacing table depends on CurrentBrush. Values under 30 index brushd
                // directly, while 30, 31 and 32 index brush2d, brush3d and brush4d by the matching
                // sub-brush selection.
                if (CurrentBrush < 30) { s = brushd[CurrentBrush]; }
                if (CurrentBrush == 30) { s = brush2d[CurrentBrush2]; }
                if (CurrentBrush == 31) { s = brush3d[CurrentShapeBrush]; }
                if (CurrentBrush == 32) { s = brush4d[CurrentSpecialBrush]; }
                if (Stamp_used > 0) { s = 3; w = 3; }
                // pk1 and pk2 are signed moves of one full spacing per axis. They are zero when
                // the line has no extent on that axis.
                if (dx > 0) { pk1 = s; } else if (dx == 0) { pk1 = 0; } else { pk1 = -s; }
                if (dy > 0) { pk2 = s; } else if (dy == 0) { pk2 = 0; } else { pk2 = -s; }
                dx = Math.Abs(dx);
                dy = Math.Abs(dy);
                if (dx > dy)
                {
                    steps = dx;
                }
                else
                {
                    steps = dy;
                }

                // For a stamp, the source corner is mapped from the stamp offset through the zoom
                // (Zoom_XF + offset / Zoom_Factor). It is then moved up-left by 5 and clamped so
                // the grabbed square stays inside 240 columns and inside 320 or 240 rows,
                // depending on squared_y.
                if (Stamp_used > 0)
                {
                    // VsRawToBuffer is called with Savej[5] before the stamp region is computed
                    // and grabbed, and with Data[0] right before the stamp is drawn. The grab and
                    // the draw are therefore bracketed by these two loads.
                    VsGraph.VsRawToBuffer(Savej[5]);
                    Stamp_MX3 = Zoom_XF + (Stamp_X + Stamp_MX2) / Zoom_Factor;
                    Stamp_MY3 = Zoom_YF + (Stamp_Y + Stamp_MY2) / Zoom_Factor;
                    Stamp_MX3 -= 5;
                    Stamp_MY3 -= 5;
                    if (Stamp_MX3 < 0) { Stamp_MX3 = 0; }
                    if (Stamp_MY3 < 0) { Stamp_MY3 = 0; }
                    // Example: a corner of 230 gives 230 + 14 = 244, which is over 240, so the
                    // corner is pulled back to 225.
                    if (Stamp_MX3 + 14 > 240) { Stamp_MX3 = 240 - 15; }
                    // A squared_y of 0 allows 320 rows and 80 allows 240. Any other value leaves
                    // the bottom edge unclamped.
                    if ((squared_y == 0) && (Stamp_MY3 + 14 > 320)) { Stamp_MY3 = 320 - 15; }
                    if ((squared_y == 80) && (Stamp_MY3 + 14 > 240)) { Stamp_MY3 = 240 - 15; }
                }

                // Stamps 1 and 4 grab the region from the corner to corner + 8 into Brush[3].
                // Stamps 2, 3, 5 and 6 grab corner to corner + 14 into Brush[5] or Brush[8]. Each
                // stamp is drawn once per call at the start point, offset by brushl[3] + 1.
                switch (Stamp_used)
                {
                    case 1:
                        VsGraph.VsGetSpriteAlphaSwap(Brush[3], Stamp_MX3, Stamp_MY3, Stamp_MX3 + 8, Stamp_MY3 + 8);
                        VsGraph.VsRawToBuffer(Data[0]);
                        VsGraph.VsSpriteAlphaChannel(Brush[3], startx - brushl[3] - 1, starty - brushl[3] - 1);
                        break;
                    case 2:
                        VsGraph.VsGetSpriteAlphaSwap(Brush[5], Stamp_MX3, Stamp_MY3, Stamp_MX3 + 14, Stamp_MY3 + 14);
                        VsGraph.VsRawToBuffer(Data[0]);
                        VsGraph.VsSpriteAlphaChannel(Brush[5], startx - brushl[3] - 1, starty - brushl[3] - 1);
                        break;
                    case 3:
                        VsGraph.VsGetSpriteAlphaSwap(Brush[8], Stamp_MX3, Stamp_MY3, Stamp_MX3 + 14, Stamp_MY3 + 14);
                        VsGraph.VsRawToBuffer(Data[0]);
                        VsGraph.VsSpriteAlphaChannel(Brush[8], startx - brushl[3] - 1, starty - brushl[3] - 1);
                        break;
                    case 4:
                        VsGraph.VsGetSpriteAlphaSwap(Brush[3], Stamp_MX3, Stamp_MY3, Stamp_MX3 + 8, Stamp_MY3 + 8);
                        VsGraph.VsRawToBuffer(Data[0]);
                        VsGraph.VsSpriteAlphaChannel(Brush[3], startx - brushl[3] - 1, starty - brushl[3] - 1);
                        break;
                    case 5:
                        VsGraph.VsGetSpriteAlphaSwap(Brush[5], Stamp_MX3, Stamp_MY3, Stamp_MX3 + 14, Stamp_MY3 + 14);
                        VsGraph.VsRawToBuffer(Data[0]);
                        VsGraph.VsSpriteAlphaChannel(Brush[5], startx - brushl[3] - 1, starty - brushl[3] - 1);
                        break;
                    case 6:
                        VsGraph.VsGetSpriteAlphaSwap(Brush[8], Stamp_MX3, Stamp_MY3, Stamp_MX3 + 14, Stamp_MY3 + 14);
                        VsGraph.VsRawToBuffer(Data[0]);
                        VsGraph.VsSpriteAlphaChannel(Brush[8], startx - brushl[3] - 1, starty - brushl[3] - 1);
                        break;
                }

                // The loop runs steps / s + 1 times, because t goes from w to steps / s + w
                // inclusive. t is the form's field, not a local, so this overwrites it. Example:
                // dx = 10, dy = 4 and s = 2 give steps = 10 and six passes.
                for (t = w; t <= (steps / s + w); t++)
                {
                    // The loop paints only when Stamp_used is 0. With a stamp active it just
                    // advances the position.
                    if (Stamp_used == 0)
                    {
                        // Each case stamps one brush sprite at the current point, tinted with
                        // Current_color and offset by that brush's brushl entry. The fourth
                        // argument of the transparent calls is a per-brush constant. Case 12
                        // erases instead, and an unlisted value draws nothing here.
                        switch (CurrentBrush)
                        {
                            case 1:
                                VsGraph.VsSpriteAlphaChannelTransparentColor2(Brush[2], startx - brushl[2] + 1, starty - brushl[2] + 0, 108, Current_color);
                                break;
                            case 2:
                                VsGraph.VsSpriteAlphaChannelTransparentColor2(Brush[3], startx - brushl[3] + 1, starty - brushl[3] + 0, 88, Current_color);
                                break;
                            case 3:
                                VsGraph.VsSpriteAlphaChannelTransparentColor(Brush[4], startx - brushl[4] + 1, starty - brushl[4] + 0, 128, Current_color);
                                break;
                            case 4:
                                VsGraph.VsSpriteAlphaChannelTransparentColor(Brush[8], startx - brushl[8] + 0, starty - brushl[8] + 0, 85, Current_color);
                                break;
                            case 5:
                                VsGraph.VsSpriteAlphaChannelTransparentColor(Brush[8], startx - brushl[8] + 0, starty - brushl[8] + 0, 225, Current_color);
                                break;
                            case 6:
                                // Cases 6, 7 and 8 draw the same sprite with the same offsets and
                                // constant, and so do cases 13 and 14 below.
                                VsGraph.VsSpriteAlphaChannelTransparentColor(Brush[2], startx - brushl[1] + 0, starty - brushl[3] + 0, 255, Current_color);
                                break;
                            case 7:
                                VsGraph.VsSpriteAlphaChannelTransparentColor(Brush[2], startx - brushl[1] + 0, starty - brushl[3] + 0, 255, Current_color);
                                break;
                            case 8:
                                VsGraph.VsSpriteAlphaChannelTransparentColor(Brush[2], startx - brushl[1] + 0, starty - brushl[3] + 0, 255, Current_color);
                                break;
                            case 9:
                                VsGraph.VsSpriteAlphaChannelTransparentColor(Brush[7], startx - brushl[10] + 0, starty - brushl[10] + 0, 20, Current_color);
                                break;
                            case 10:
                                VsGraph.VsSpriteAlphaChannelTransparentColor(Brush[7], startx - brushl[10] + 0, starty - brushl[10] + 0, 80, Current_color);
                                break;
                            case 12:
                                Erase(startx, starty);
                                break;
                            case 13:
                                VsGraph.VsSpriteAlphaChannelColor(Brush[4], startx - brushl[4], starty - brushl[4], Current_color);
                                break;
                            case 14:
                                VsGraph.VsSpriteAlphaChannelColor(Brush[4], startx - brushl[4], starty - brushl[4], Current_color);
                                break;
                            case 30:
                                // Brushes 30 and 31 pick their sprite by offset from the
                                // sub-selection: Brush[8 + CurrentBrush2] with brush2t's constant,
                                // and Brush[23 + CurrentShapeBrush].
                                VsGraph.VsSpriteAlphaChannelTransparentColor(Brush[8 + CurrentBrush2], startx - brushl[4], starty - brushl[4], brush2t[CurrentBrush2], Current_color);
                                break;
                            case 31:
                                VsGraph.VsSpriteAlphaChannelColor(Brush[23 + CurrentShapeBrush], startx - brushl[4], starty - brushl[4], Current_color);
                                break;
                        }

                        // Special brushes 3 to 15 draw Brush[39 + CurrentSpecialBrush], mostly at
                        // brush4l offsets. Brushes 0 to 2 instead run the pixel filters NoDark,
                        // NoLight and NoGray around the point.
                        if (CurrentBrush == 32)
                        {
                            switch (CurrentSpecialBrush)
                            {
                                case 0:
                                    NoDark(startx, starty);
                                    break;
                                case 1:
                                    NoLight(startx, starty);
                                    break;
                                case 2:
                                    NoGray(startx, starty);
                                    break;
                                case 3:
                                    // The transparent cases differ only in the constant passed
                                    // last and in whether Current_color tints the sprite.
                                    VsGraph.VsSpriteAlphaChannelTransparent(Brush[39 + CurrentSpecialBrush], startx - brush4l[CurrentSpecialBrush], starty - brush4l[CurrentSpecialBrush], 88);
                                    break;
                                case 4:
                                    VsGraph.VsSpriteAlphaChannelTransparent(Brush[39 + CurrentSpecialBrush], startx - brush4l[CurrentSpecialBrush], starty - brush4l[CurrentSpecialBrush], 38);
                                    break;
                                case 5:
                                    // Brush 5 paints only when cloud_wait is 1, which is one call
                                    // in four, and it halves the vertical offset.
                                    if (cloud_wait == 1)
                                    {
                                        VsGraph.VsSpriteAlphaChannelTransparent(Brush[39 + CurrentSpecialBrush], startx - brush4l[CurrentSpecialBrush], starty - brush4l[CurrentSpecialBrush] / 2, 88);
                                    }
                                    break;
                                case 6:
                                    // Brushes 6 and 12 use fixed offsets instead of brush4l.
                                    VsGraph.VsSpriteLightningTransparent(Brush[39 + 6], startx - 16, starty - 16, 160);
                                    break;
                                case 7:
                                    VsGraph.VsSpriteLightningTransparent(Brush[39 + CurrentSpecialBrush], startx - brush4l[CurrentSpecialBrush], starty - brush4l[CurrentSpecialBrush], 100);
                                    break;
                                case 8:
                                    VsGraph.VsSpriteAlphaChannelTransparentColor(Brush[39 + CurrentSpecialBrush], startx - brush4l[CurrentSpecialBrush], starty - brush4l[CurrentSpecialBrush], 78, Current_color);
                                    break;
                                case 9:
                                    VsGraph.VsSpriteAlphaChannelTransparentColor(Brush[39 + CurrentSpecialBrush], startx - brush4l[CurrentSpecialBrush], starty - brush4l[CurrentSpecialBrush], 38, Current_color);
                                    break;
                                case 10:
                                    VsGraph.VsSpriteAlphaChannelTransparent(Brush[39 + CurrentSpecialBrush], startx - brush4l[CurrentSpecialBrush], starty - brush4l[CurrentSpecialBrush], 58);
                                    break;
                                case 11:
                                    VsGraph.VsSpriteAlphaChannelTransparent(Brush[39 + CurrentSpecialBrush], startx - brush4l[CurrentSpecialBrush], starty - brush4l[CurrentSpecialBrush], 38);
                                    break;
                                case 12:
                                    VsGraph.VsSpriteLightningTransparent(Brush[39 + CurrentSpecialBrush], startx - 4, starty - 22, 108);
                                    break;
                                case 13:
                                    VsGraph.VsSpriteAlphaChannelTransparent(Brush[39 + CurrentSpecialBrush], startx - brush4l[CurrentSpecialBrush], starty - brush4l[CurrentSpecialBrush], 78);
                                    break;
                                case 14:
                                    VsGraph.VsSpriteAlphaChannelTransparent(Brush[39 + CurrentSpecialBrush], startx - brush4l[CurrentSpecialBrush], starty - brush4l[CurrentSpecialBrush], 28);
                                    break;
                                case 15:
                                    VsGraph.VsSpriteAlphaChannelTransparentColor(Brush[39 + CurrentSpecialBrush], startx - brush4l[CurrentSpecialBrush], starty - brush4l[CurrentSpecialBrush], 58, Current_color);
                                    break;
                            }
                        }

                    }

                    // Each dab is drawn before the point moves. In the 10 by 4 example with s = 2,
                    // m1 reaches 10 on the first pass (no move), then 20 on each later pass (x
                    // moves by 2 and m1 drops back to 10). m2 runs 4, 8, 12 becomes 2 (y moves 2),
                    // 6, 10, 14 becomes 4 (y moves 2). Dabs therefore land at x offsets 0, 0, 2,
                    // 4, 6, 8, and the point ends at (+10, +4).
                    m1 += dx;
                    m2 += dy;
                    if (m1 > steps)
                    {
                        m1 = m1 - steps;
                        startx += pk1;
                    }
                    if (m2 > steps)
                    {
                        m2 = m2 - steps;
                        starty += pk2;
                    }
                }
            }
        }

        /// <summary>
        /// Raises each channel of the pixels around (startx, starty) to at least the matching
        /// channel of Current_color, wherever Mass allows it. The area is 7 by 7, running from -3
        /// to +3 on each axis.
        /// </summary>
        void NoLight(int startx, int starty)
        {
            int sx = 0, sy = 0, color;
            int r = 0;
            int g = 0;
            int b = 0;
            int cr = 0;
            int cg = 0;
            int cb = 0;
            int flag = 0;
            int rcolor = 0;
            // An xi of 9 makes xx and yy run from 1 to 7, and subtracting xi / 2 = 4 centres the
            // area on the point.
            int xi = 7 + 2;
            for (int xx = 1; xx < (xi - 1); xx++)
            {
                for (int yy = 1; yy < (xi - 1); yy++)
                {
                    sx = xx + startx - xi / 2;
                    sy = yy + starty - xi / 2;
                    if (sy < 0)
                    {
                        sy = 0;
                    }
                    // The pixel is unpacked as 5-6-5: red is color / 2048, green is the remainder
                    // / 32, and blue is the remainder % 32. Current_color is unpacked the same way
                    // below.
                    color = VsGraph.VsGetPixel(sx, sy);
                    r = color / 2048;
                    rcolor = color % 2048;
                    g = rcolor / 32;
                    b = rcolor % 32;
                    color = Current_color;
                    cr = color / 2048;
                    rcolor = color % 2048;
                    cg = rcolor / 32;
                    cb = rcolor % 32;
                    flag = 0;
                    // Mass is read as a table 7 entries wide over the area. Entries 0 to 3 let the
                    // pixel change, while 4 or any other value leaves it alone.
                    switch (Mass[xx - 1 + (yy - 1) * 7])
                    {
                        case 0:
                            flag = 1;
                            break;
                        case 1:
                            flag = 1;
                            break;
                        case 2:
                            flag = 1;
                            break;
                        case 3:
                            flag = 1;
                            break;
                        case 4:
                            flag = 0;
                            break;
                    }
                    if (flag == 1)
                    {
                        // Taking the per-channel maximum means no channel of the result is darker
                        // than either input. Example: red 10 under a colour with red 20 becomes
                        // 20, while red 25 stays 25.
                        r = Math.Max(r, cr);
                        g = Math.Max(g, cg);
                        b = Math.Max(b, cb);
                        rcolor = b + g * 32 + r * 2048;
                        VsGraph.VsPutPixel(sx, sy, rcolor);
                    }
                }
            }
        }

        /// <summary>
        /// Walks like NoLight but lowers each channel to at most Current_color's, and the area
        /// shrinks with zoom. Zoom_Factor 1 gives 7 by 7 (-3..+3), 2 gives 5 by 5 (-2..+2), and 4
        /// or 8 give 4 by 4 (-2..+1). Any other zoom keeps 7 by 7.
        /// </summary>
        void NoDark(int startx, int starty)
        {
            int sx = 0, sy = 0, color;
            int r = 0;
            int g = 0;
            int b = 0;
            int cr = 0;
            int cg = 0;
            int cb = 0;
            int flag = 0;
            int rcolor = 0;
            int xi = 7 + 2;
            // With a smaller xi, Mass is still indexed with a row width of 7, so only its top-left
            // corner is consulted.
            if (Zoom_Factor == 1) { xi = 7 + 2; }
            if (Zoom_Factor == 2) { xi = 5 + 2; }
            if (Zoom_Factor == 4) { xi = 4 + 2; }
            if (Zoom_Factor == 8) { xi = 4 + 2; }
            for (int xx = 1; xx < (xi - 1); xx++)
            {
                for (int yy = 1; yy < (xi - 1); yy++)
                {
                    sx = xx + startx - xi / 2;
                    sy = yy + starty - xi / 2;
                    if (sy < 0)
                    {
                        sy = 0;
                    }
                    color = VsGraph.VsGetPixel(sx, sy);
                    r = color / 2048;
                    rcolor = color % 2048;
                    g = rcolor / 32;
                    b = rcolor % 32;
                    color = Current_color;
                    cr = color / 2048;
                    rcolor = color % 2048;
                    cg = rcolor / 32;
                    cb = rcolor % 32;
                    flag = 0;
                    switch (Mass[xx - 1 + (yy - 1) * 7])
                    {
                        case 0:
                            flag = 1;
                            break;
                        case 1:
                            flag = 1;
                            break;
                        case 2:
                            flag = 1;
                            break;
                        case 3:
                            flag = 1;
                            break;
                        case 4:
                            flag = 0;
                            break;
                    }
                    if (flag == 1)
                    {
                        // Taking the per-channel minimum: a pixel with green 40 under a colour
                        // with green 20 becomes 20, while green 10 stays 10.
                        r = Math.Min(r, cr);
                        g = Math.Min(g, cg);
                        b = Math.Min(b, cb);
                        rcolor = b + g * 32 + r * 2048;
                        VsGraph.VsPutPixel(sx, sy, rcolor);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the pixels of the zoom-sized area (as in NoDark) with a gray of their own
        /// luminance wherever Mass allows. Current_color is not consulted.
        /// </summary>
        void NoGray(int startx, int starty)
        {
            int sx = 0, sy = 0, color;
            int r = 0;
            int g = 0;
            int b = 0;
            int flag = 0;
            int rcolor = 0;
            int xi = 7 + 2;
            double col;
            if (Zoom_Factor == 1) { xi = 7 + 2; }
            if (Zoom_Factor == 2) { xi = 5 + 2; }
            if (Zoom_Factor == 4) { xi = 4 + 2; }
            if (Zoom_Factor == 8) { xi = 4 + 2; }
            for (int xx = 1; xx < (xi - 1); xx++)
            {
                for (int yy = 1; yy < (xi - 1); yy++)
                {
                    sx = xx + startx - xi / 2;
                    sy = yy + starty - xi / 2;
                    if (sy < 0)
                    {
                        sy = 0;
                    }
                    color = VsGraph.VsGetPixel(sx, sy);
                    // The channels are widened to about 0..255 (red and blue times 8, green times
                    // 4) before the luma weights 0.3, 0.59 and 0.11 are applied.
                    r = (color / 2048) * 8;
                    rcolor = color % 2048;
                    g = (rcolor / 32) * 4;
                    b = (rcolor % 32) * 8;
                    col = r * 0.3 + g * 0.59 + b * 0.11;
                    // Convert.ToInt16 rounds to the nearest value, with halves going to even. The
                    // gray is computed for every pixel of the area but written only where flag is
                    // set.
                    rcolor = Convert.ToInt16(col);
                    flag = 0;
                    switch (Mass[xx - 1 + (yy - 1) * 7])
                    {
                        case 0:
                            flag = 1;
                            break;
                        case 1:
                            flag = 1;
                            break;
                        case 2:
                            flag = 1;
                            break;
                        case 3:
                            flag = 1;
                            break;
                        case 4:
                            flag = 0;
                            break;
                    }
                    if (flag == 1)
                    {
                        // The gray is repacked as 5-6-5. Example: white (31, 63, 31) widens to
                        // 248, 252, 248, weighs to 250.36, rounds to 250 and packs as red 31,
                        // green 62, blue 31.
                        rcolor = (rcolor / 8) + (rcolor / 4) * 32 + (rcolor / 8) * 2048;
                        VsGraph.VsPutPixel(sx, sy, rcolor);
                    }
                }
            }
        }

        /// <summary>
        /// Нарисовать линию
        /// </summary>
        /// <param name="endx">Конечная координата X</param>
        /// <param name="endy">Конечная координата Y</param>
        /// <param name="startx">Начальная координата X</param>
        /// <param name="starty">Начальная координата Y</param>
        /// <param name="color">Ционстанта цет</param>
        void Finger(int endx, int endy, int startx, int starty, int color)
        {
            // The parameters arrive end point first. The bounds test and the walk both start from
            // the second pair, startx and starty.
            int steps;
            int dx, dy;
            int m1 = 0;
            int m2 = 0;
            int pk1, pk2;
            int Bad = 0;
            if (startx < -64) { Bad = 1; }
            if (starty < -64) { Bad = 1; }
            if (startx > 240) { Bad = 1; }
            if (starty > 320) { Bad = 1; }
            if ((Bad == 0) && (jumper == 0))
            {
                dx = endx - startx;
                dy = endy - starty;
                // Finger moves one pixel at a time, so pk1 and pk2 are just the signs of dx and
                // dy.
                if (dx > 0) { pk1 = 1; } else if (dx == 0) { pk1 = 0; } else { pk1 = -1; }
                if (dy > 0) { pk2 = 1; } else if (dy == 0) { pk2 = 0; } else { pk2 = -1; }
                dx = Math.Abs(dx);
                dy = Math.Abs(dy);
                if (dx > dy)
                {
                    steps = dx;
                }
                else
                {
                    steps = dy;
                }

                // Each pass grabs the square from the current point - 7 to + 7 (clamped) into
                // Brush[5], advances one pixel along the line, then draws that square around the
                // new point, which drags the image along the stroke. The loop runs steps - 1
                // times, so a stroke of 0 or 1 pixel does nothing. t is the form's field.
                for (t = 1; t < (steps); t++)
                {
                    Stamp_MX3 = startx - 7;
                    Stamp_MY3 = starty - 7;
                    if (Stamp_MX3 < 0) { Stamp_MX3 = 0; }
                    if (Stamp_MY3 < 0) { Stamp_MY3 = 0; }
                    if (Stamp_MX3 > 240) { Stamp_MX3 = 240; }
                    if ((squared_y == 0) && (Stamp_MY3 > 320)) { Stamp_MY3 = 320; }
                    if ((squared_y == 80) && (Stamp_MY3 > 240)) { Stamp_MY3 = 240; }
                    VsGraph.VsGetSpriteAlphaSwap(Brush[5], Stamp_MX3, Stamp_MY3, Stamp_MX3 + 14, Stamp_MY3 + 14);
                    m1 += dx;
                    m2 += dy;
                    // As in line, the major axis stays put on the first pass, so the first grab is
                    // drawn back in place. Example: a 5-pixel stroke makes four passes and moves
                    // three pixels.
                    if (m1 > steps)
                    {
                        m1 = m1 - steps;
                        startx += pk1;
                    }
                    if (m2 > steps)
                    {
                        m2 = m2 - steps;
                        starty += pk2;
                    }
                    VsGraph.VsSpriteAlphaChannel(Brush[5], startx - 7, starty - 7);

                }
            }
        }

        /// <summary>
        /// Blurs an 8 by 8 window centred on the point in two passes. First every window pixel is
        /// filtered into FilterResult_R, _G and _B from the unchanged screen; then the interior is
        /// written back, so no write feeds a later read. Pixels already marked in Mask are skipped,
        /// and each written pixel is marked.
        /// </summary>
        void Blur2(int startx, int starty)
        {
            int sx = 0, sy = 0;
            int r = 0;
            int g = 0;
            int b = 0; int flag = 0;
            int sr = 0, sb = 0;
            int rcolor = 0;

            double sumr, sumg, sumb;
            int wx, wy, xx, yy;
            // This is a 3 by 3 kernel whose weights sum to 8 (four corners of 0.5, four edges of
            // 1, centre 2), so mul = 1/8 keeps the average brightness. offset adds nothing.
            double[] m = { 0.5, 1, 0.5, 1, 2, 1, 0.5, 1, 0.5 };
            double mul = 1.0 / 8.0;
            double offset = 0;
            int xi = 8;
            for (wx = 0; wx < xi; wx++)
            {
                for (wy = 0; wy < xi; wy++)
                {
                    sumr = 0;
                    sumg = 0;
                    sumb = 0;
                    for (xx = 0; xx < 3; xx++)
                    {
                        for (yy = 0; yy < 3; yy++)
                        {
                            // Neighbour indices wrap inside the window. At wx = 0 the left
                            // neighbour is column 7 of the same window, not the pixel just outside
                            // it.
                            sr = (wx - 1 + xx + xi) % xi;
                            sb = (wy - 1 + yy + xi) % xi;
                            sx = sr + startx - xi / 2;
                            sy = sb + starty - xi / 2;
                            if (sy < 0) { sy = 0; }
                            rcolor = VsGraph.VsGetPixel(sx, sy);
                            r = rcolor / 2048;
                            flag = rcolor % 2048;
                            g = flag / 32;
                            b = flag % 32;
                            // The channels are widened to about 0..255 so the sums are filtered
                            // and clamped on that scale.
                            r = r * 8;
                            g = g * 4;
                            b = b * 8;
                            sumr += r * m[xx + yy * 3];
                            sumg += g * m[xx + yy * 3];
                            sumb += b * m[xx + yy * 3];
                        }
                    }
                    // Convert.ToInt32 rounds halves to even, and the clamp keeps each channel in
                    // 0..255. Example: a flat area of red 31 widens to 248, sums to 248 * 8 =
                    // 1984, and 1984 / 8 gives 248 back.
                    flag = Convert.ToInt32(mul * sumr + offset);
                    FilterResult_R[wx + wy * xi] = Math.Min(Math.Max(flag, 0), 255);
                    flag = Convert.ToInt32(mul * sumg + offset);
                    FilterResult_G[wx + wy * xi] = Math.Min(Math.Max(flag, 0), 255);
                    flag = Convert.ToInt32(mul * sumb + offset);
                    FilterResult_B[wx + wy * xi] = Math.Min(Math.Max(flag, 0), 255);
                }
            }

            // The written part shrinks with zoom: px and py run 1 to 6 at Zoom_Factor 1, 1 to 4 at
            // 2, and 1 to 2 at 4 or 8, placed at -4 from the point.
            int zdv = 0;
            if (Zoom_Factor == 1) { zdv = 0; }
            if (Zoom_Factor == 2) { zdv = 2; }
            if (Zoom_Factor == 4) { zdv = 4; }
            if (Zoom_Factor == 8) { zdv = 4; }
            for (int px = 1; px < (xi - 1 - zdv); px++)
            {
                for (int py = 1; py < (xi - 1 - zdv); py++)
                {
                    sx = px + startx - xi / 2;
                    sy = py + starty - xi / 2;
                    // Mask is indexed at 15360 + sx + sy * 240 with a row width of 240. Example:
                    // sx = 10, sy = 2 gives 15850.
                    if ((Mask[15360 + sx + sy * 240] == 0))
                    {
                        // Dividing by 8, 4 and 8 narrows the values back to 5-6-5 before packing.
                        r = FilterResult_R[px + py * xi] / 8;
                        g = FilterResult_G[px + py * xi] / 4;
                        b = FilterResult_B[px + py * xi] / 8;

                        flag = b + g * 32 + r * 2048;

                        VsGraph.VsPutPixel(sx, sy, flag);

                        Mask[15360 + sx + sy * 240] = 1;
                    }

                }
            }

        }

        /// <summary>
        /// Applies the Blur2 filter at successive points from (startx, starty) toward (endx, endy),
        /// using the same bounds and jumper test as line. The window is refiltered from the screen
        /// at every pass, so later passes read what earlier passes wrote outside the Mask-blocked
        /// pixels.
        /// </summary>
        void Blur(int startx, int starty, int endx, int endy, int color)
        {
            int steps;
            int dx, dy;
            int sx = 0, sy = 0, flag;
            int sr, sb;
            int r = 0;
            int g = 0;
            int b = 0;
            int m1 = 0;
            int m2 = 0;
            int pk1, pk2;
            int valuer;
            double sumr, sumg, sumb;
            int wx, wy, xx, yy;
            double[] m = { 0.5, 1, 0.5, 1, 2, 1, 0.5, 1, 0.5 };
            double mul = 1.0 / 8.0;
            double offset = 0;
            int xi = 8;
            int Bad = 0;

            if (startx < -64) { Bad = 1; }
            if (starty < -64) { Bad = 1; }
            if (startx > 240) { Bad = 1; }
            if (starty > 320) { Bad = 1; }
            if ((Bad == 0) && (jumper == 0))
            {
                dx = endx - startx;
                dy = endy - starty;
                if (dx > 0) { pk1 = 1; } else if (dx == 0) { pk1 = 0; } else { pk1 = -1; }
                if (dy > 0) { pk2 = 1; } else if (dy == 0) { pk2 = 0; } else { pk2 = -1; }
                dx = Math.Abs(dx);
                dy = Math.Abs(dy);
                if (dx > dy)
                {
                    steps = dx;
                }
                else
                {
                    steps = dy;
                }
                // The pass count is steps / brushd[1], since t runs from 1 while below steps /
                // brushd[1] + 1. The centre moves at most one pixel per pass through the stepping
                // at the end of the loop.
                for (t = 1; t < (steps / brushd[1] + 1); t++)
                {

                    for (wx = 0; wx < xi; wx++)
                    {
                        for (wy = 0; wy < xi; wy++)
                        {
                            sumr = 0;
                            sumg = 0;
                            sumb = 0;
                            for (xx = 0; xx < 3; xx++)
                            {
                                for (yy = 0; yy < 3; yy++)
                                {
                                    sr = (wx - 1 + xx + xi) % xi;
                                    sb = (wy - 1 + yy + xi) % xi;
                                    sx = sr + startx - xi / 2;
                                    sy = sb + starty - xi / 2;
                                    if (sy < 0) { sy = 0; }
                                    valuer = VsGraph.VsGetPixel(sx, sy);
                                    r = valuer / 2048;
                                    flag = valuer % 2048;
                                    g = flag / 32;
                                    b = flag % 32;
                                    r = r * 8;
                                    g = g * 4;
                                    b = b * 8;
                                    sumr += r * m[xx + yy * 3];
                                    sumg += g * m[xx + yy * 3];
                                    sumb += b * m[xx + yy * 3];
                                }
                            }
                            flag = Convert.ToInt32(mul * sumr + offset);
                            FilterResult_R[wx + wy * xi] = Math.Min(Math.Max(flag, 0), 255);
                            flag = Convert.ToInt32(mul * sumg + offset);
                            FilterResult_G[wx + wy * xi] = Math.Min(Math.Max(flag, 0), 255);
                            flag = Convert.ToInt32(mul * sumb + offset);
                            FilterResult_B[wx + wy * xi] = Math.Min(Math.Max(flag, 0), 255);
                        }
                    }
                    // This uses the same zoom-dependent write area and the same Mask rule as
                    // Blur2.
                    int zdv = 0;
                    if (Zoom_Factor == 1) { zdv = 0; }
                    if (Zoom_Factor == 2) { zdv = 2; }
                    if (Zoom_Factor == 4) { zdv = 4; }
                    if (Zoom_Factor == 8) { zdv = 4; }
                    for (int px = 1; px < (xi - 1 - zdv); px++)
                    {
                        for (int py = 1; py < (xi - 1 - zdv); py++)
                        {
                            sx = px + startx - xi / 2;
                            sy = py + starty - xi / 2;
                            if ((Mask[15360 + sx + sy * 240] == 0))
                            {
                                r = FilterResult_R[px + py * xi] / 8;
                                g = FilterResult_G[px + py * xi] / 4;
                                b = FilterResult_B[px + py * xi] / 8;

                                flag = b + g * 32 + r * 2048;

                                VsGraph.VsPutPixel(sx, sy, flag);

                                Mask[15360 + sx + sy * 240] = 1;
                            }
                        }
                    }

                    // The stepping matches line with a one-pixel move: the major axis stays on the
                    // first pass and advances one pixel on each later pass.
                    m1 += dx;
                    m2 += dy;
                    if (m1 > steps)
                    {
                        m1 = m1 - steps;
                        startx += pk1;
                    }
                    if (m2 > steps)
                    {
                        m2 = m2 - steps;
                        starty += pk2;
                    }
                }
            }
        }

        /// <summary>
        /// Lightning raises every channel of the patch that Blur writes, along the segment.
        /// </summary>
        void Lightning(int startx, int starty, int endx, int endy, int color)
        {
            ShiftChannels(startx, starty, endx, endy, 1);
        }

        /// <summary>
        /// Darkness lowers every channel of the patch that Blur writes, along the segment.
        /// </summary>
        void Darkness(int startx, int starty, int endx, int endy, int color)
        {
            ShiftChannels(startx, starty, endx, endy, -1);
        }

        /// <summary>
        /// Walks the segment as Blur does and moves each channel of the patch by a fixed step in
        /// the sign's direction (4 of 31 for red and blue, 8 of 63 for green), clamped. Mask lets
        /// each pixel change once until the brush clears it at the start of a stroke.
        /// </summary>
        void ShiftChannels(int startx, int starty, int endx, int endy, int sign)
        {
            int steps;
            int dx, dy;
            int m1 = 0;
            int m2 = 0;
            int pk1, pk2;
            int xi = 8;
            // This is the same start-point and jumper test as line, expressed as an early return.
            if ((startx < -64) || (starty < -64) || (startx > 240) || (starty > 320) || (jumper != 0))
            {
                return;
            }
            dx = endx - startx;
            dy = endy - starty;
            if (dx > 0) { pk1 = 1; } else if (dx == 0) { pk1 = 0; } else { pk1 = -1; }
            if (dy > 0) { pk2 = 1; } else if (dy == 0) { pk2 = 0; } else { pk2 = -1; }
            dx = Math.Abs(dx);
            dy = Math.Abs(dy);
            steps = Math.Max(dx, dy);
            int zdv = 0;
            if (Zoom_Factor == 2) { zdv = 2; }
            if (Zoom_Factor == 4) { zdv = 4; }
            if (Zoom_Factor == 8) { zdv = 4; }
            // The pass count is the same as Blur's, steps / brushd[1].
            for (t = 1; t < (steps / brushd[1] + 1); t++)
            {
                for (int px = 1; px < (xi - 1 - zdv); px++)
                {
                    for (int py = 1; py < (xi - 1 - zdv); py++)
                    {
                        int sx = px + startx - xi / 2;
                        int sy = py + starty - xi / 2;
                        // Pixels outside 0..239 by 0..319 are skipped before Mask is read, so the
                        // index stays between 15360 and 15360 + 239 + 319 * 240 = 92159.
                        if ((sx < 0) || (sx > 239) || (sy < 0) || (sy > 319) || (Mask[15360 + sx + sy * 240] != 0))
                        {
                            continue;
                        }
                        int color = VsGraph.VsGetPixel(sx, sy);
                        // Example with sign 1: red 30 + 4 = 34 clamps to 31, green 60 + 8 = 68
                        // clamps to 63, and blue 2 + 4 = 6.
                        int r = Math.Min(Math.Max(color / 2048 + 4 * sign, 0), 31);
                        int g = Math.Min(Math.Max((color % 2048) / 32 + 8 * sign, 0), 63);
                        int b = Math.Min(Math.Max(color % 32 + 4 * sign, 0), 31);
                        VsGraph.VsPutPixel(sx, sy, b + g * 32 + r * 2048);
                        Mask[15360 + sx + sy * 240] = 1;
                    }
                }
                m1 += dx;
                m2 += dy;
                if (m1 > steps)
                {
                    m1 = m1 - steps;
                    startx += pk1;
                }
                if (m2 > steps)
                {
                    m2 = m2 - steps;
                    starty += pk2;
                }
            }
        }

        #endregion

        //////////////////////////////////////////////////
        //Отображаем числа
        //////////////////////////////////////////////////

        #region Отображаем числа

        /// <summary>
        /// Отобразить время
        /// </summary>
        /// <param name="sc">Счетчик секунд</param>
        /// <param name="x">Координата X</param>
        /// <param name="y">Координата Y</param>
        void Show_Numbers_Time(long sc, int x, int y)
        {
            // The value is split into tens and units: 47 gives num1 = 4 and num2 = 7, and the
            // digits are right for 0..99. num1, num2, number and i are form fields, so this
            // overwrites them.
            num1 = sc / 10;
            num2 = sc - num1 * 10;

            for (i = 0; i <= 1; i++)
            {
                if (i == 0)
                {
                    number = num1;
                }
                if (i == 1)
                {
                    number = num2;
                }
                // Digit sprites start at Data[32], and the digits are drawn 6 pixels apart.
                VsGraph.VsSprite(Data[32 + number], x + i * 6, y);
            }
        }

        /// <summary>
        /// Отображаем счет
        /// </summary>
        /// <param name="sc">Счет</param>
        /// <param name="x">Координата X</param>
        /// <param name="y">Координата Y</param>
        void Show_Numbers(long sc, int x, int y)
        {
            // This is the same split as Show_Numbers_Time, but drawn from Fonts with alpha, 9
            // pixels apart.
            num1 = sc / 10;
            num2 = sc - num1 * 10;

            for (i = 0; i <= 1; i++)
            {
                if (i == 0)
                {
                    number = num1;
                }
                if (i == 1)
                {
                    number = num2;
                }
                VsGraph.VsSpriteAlphaChannel(Fonts[number], x + i * 9, y);
            }
        }


        /// <summary>
        /// Отображаем большой счет
        /// </summary>
        /// <param name="sc">Счет</param>
        /// <param name="x">Координата X</param>
        /// <param name="y">Координата Y</param>
        void Show_Numbers2(long sc, int x, int y)
        {
            // Nine decimal digits are peeled off from the hundred-millions place down, each by
            // subtracting the higher places already taken. Example: 1234 gives 0, 0, 0, 0, 0, 1,
            // 2, 3, 4, shown as 000001234 with leading zeros.
            Score_l1 = sc / 100000000;
            Score_l2 = (sc - Score_l1 * 100000000) / 10000000;
            Score_l3 = (sc - (Score_l1 * 100000000 + Score_l2 * 10000000)) / 1000000;
            Score_l4 = (sc - (Score_l1 * 100000000 + Score_l2 * 10000000 + Score_l3 * 1000000)) / 100000;
            Score_l5 = (sc - (Score_l1 * 100000000 + Score_l2 * 10000000 + Score_l3 * 1000000 + Score_l4 * 100000)) / 10000;
            Score_l6 = (sc - (Score_l1 * 100000000 + Score_l2 * 10000000 + Score_l3 * 1000000 + Score_l4 * 100000 + Score_l5 * 10000)) / 1000;
            Score_l7 = (sc - (Score_l1 * 100000000 + Score_l2 * 10000000 + Score_l3 * 1000000 + Score_l4 * 100000 + Score_l5 * 10000 + Score_l6 * 1000)) / 100;
            Score_l8 = (sc - (Score_l1 * 100000000 + Score_l2 * 10000000 + Score_l3 * 1000000 + Score_l4 * 100000 + Score_l5 * 10000 + Score_l6 * 1000 + Score_l7 * 100)) / 10;
            Score_l9 = sc - (Score_l1 * 100000000 + Score_l2 * 10000000 + Score_l3 * 1000000 + Score_l4 * 100000 + Score_l5 * 10000 + Score_l6 * 1000 + Score_l7 * 100 + Score_l8 * 10);
            for (i = 0; i <= 8; i++)
            {
                if (i == 0)
                {
                    number = Score_l1;
                }
                if (i == 1)
                {
                    number = Score_l2;
                }
                if (i == 2)
                {
                    number = Score_l3;
                }
                if (i == 3)
                {
                    number = Score_l4;
                }
                if (i == 4)
                {
                    number = Score_l5;
                }
                if (i == 5)
                {
                    number = Score_l6;
                }
                if (i == 6)
                {
                    number = Score_l7;
                }
                if (i == 7)
                {
                    number = Score_l8;
                }
                if (i == 8)
                {
                    number = Score_l9;
                }
                // The clamp keeps the Fonts index in 0..9. A negative score yields negative
                // digits, which are shown as 0, and a score of 10^9 or more makes the first digit
                // exceed 9, so it is shown as 9.
                if (number < 0)
                {
                    number = 0;
                }
                if (number > 9)
                {
                    number = 9;
                }
                // The digits are drawn 8 pixels apart.
                VsGraph.VsSpriteAlphaChannel(Fonts[number], x + i * 8, y);
            }
        }

        #endregion
    }
}

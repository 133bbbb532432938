/*
 * Draws a 1024x768 route information board onto one reused bitmap and saves bitmaps to disk. The
 * constructor fixes the text rectangles, font sizes and a 400x400 icon bitmap once. Each
 * CreateRouteInfoImage call repaints the background band, divider line and icon, then writes the
 * route code centred over the icon and the route name, bounds, next stop and message into their
 * rectangles, cutting single-line texts from the end until they fit. Every call returns the same
 * bitmap instance, so a later call overwrites an image returned earlier. SaveRouteInfoImage
 * returns the saved file's full path, or an empty string when a check or the save fails.
 */
using System;
using System.Drawing;

namespace FindSystem
{

    internal class ClsInformationImage
    {
        //行先画像のデフォルト設定
        const int DEF_ICON_W = 400;
        const int DEF_ICON_H = 400;
        const float ROUTENAME_FSIZE = 60.0f;
        const float BOUNDS_FSIZE = 32.0f;
        const float NEXTSTOP_FSIZE = 32.0f;
        const float INFO_FSIZE = 32.0f;
        const float ICON_FSIZE_1 = 240.0f;
        const float ICON_FSIZE_2 = 160.0f;
        const float ICON_FSIZE_3 = 100.0f;
        const float ICON_FSIZE_4 = 80.0f;
        const int ROUTENAME_TEXT_W = 984;
        /// <summary>
        /// The route, bounds and next-stop heights serve only as the vertical step between rows in
        /// InitializeInfoImage; those rectangles are drawn 72 or 38 pixels tall instead.
        /// </summary>
        const int ROUTENAME_TEXT_H = 60;
        const int BOUNDS_TEXT_W = 984;
        const int BOUNDS_TEXT_H = 32;
        const int NEXT_TEXT_W = 984;
        const int NEXT_TEXT_H = 32;
        const int MSG_TEXT_W = 564;
        const int MSG_TEXT_H = 544;
        const string DEF_FONTNAME = "Arial";
        const int DEF_BMP_W = 1024;
        const int DEF_BMP_H = 768;
        /// <summary>
        /// Gap kept between the icon and the right and bottom edges of the bitmap.
        /// </summary>
        const int DEF_BLANK_W = 20;
        const int DEF_BLANK_H = 20;
        const float TEXT_MARGIN = 1.2f;
        Bitmap myBitmap;            //レンダリングビットマップ
        /// <summary>
        /// Built once by InitializeIconImage and stamped under the route code on every render.
        /// </summary>
        Bitmap specIcon;
        Size szBitmap;              //画像のサイズ
        Size szIcon;                //アイコンのサイズ
        float routeFontSize;        //行先のフォントサイズ
        float boundsFontSize;       //先発/次発のフォントサイズ
        float NextStopFontSize;     //次停車駅のフォントサイズ
        float MsgFontSize;          //おしらせ情報のフォントサイズ
        /// <summary>
        /// Chosen again on each render from the length of the route code.
        /// </summary>
        float iconFontSize;         //アイコンのフォントサイズ
        Rectangle routeTxtRect;
        Rectangle boundsTxtRect;
        Rectangle NextStopTxtRect;
        Rectangle iconTxtRect;
        Rectangle serviceTxtRect;
        readonly Color imgBackCol = Color.FromArgb(0, 0, 0);       //背景色
        readonly Color CtaLineCol = Color.FromArgb(211, 17, 69);
        readonly Color CtaRectCol = Color.FromArgb(0, 120, 193);
        readonly Color RouteiconFCol = Color.FromArgb(255, 255, 255);
        readonly Color RouteNameFCol = Color.FromArgb(255, 255, 0);
        readonly Color BoundsFCol = Color.FromArgb(255, 255, 255);
        readonly Color NextFCol = Color.FromArgb(255, 255, 255);
        readonly Color MessageFCol = Color.FromArgb(255, 255, 255);
        string myFontName;
        StringFormat iconSf;
        Brush myBackColBrush;       //背景

        /// <summary>
        /// InitializeInfoImage must run before InitializeIconImage, because it creates the specIcon
        /// bitmap that the icon is painted into; a null Icon gives a plain RoyalBlue circle.
        /// </summary>
        public ClsInformationImage(Bitmap Icon)
        {
            InitializeInfoImage(DEF_BMP_W, DEF_BMP_H);
            myFontName = DEF_FONTNAME;
            // A new SolidBrush is passed, so the non-null branch supplies imgBackCol as the
            // background brush.
            myBackColBrush = InitializeImageBackColor(new SolidBrush(imgBackCol));
            InitializeIconImage(Icon);
        }

        public Bitmap CreateRouteInfoImage(string RouteName, string Route, string Bounds, string NextStop, string Message)
        {
            // Repainting the whole bitmap first erases the text left by the previous call, since
            // myBitmap is reused.
            InitializeRouteInfoBitmap(myBackColBrush);
            Graphics g;
            string str;
            g = Graphics.FromImage(myBitmap);
            Font rfont = new Font(myFontName, routeFontSize, FontStyle.Regular, GraphicsUnit.Pixel);
            Font bfont = new Font(myFontName, boundsFontSize, FontStyle.Regular, GraphicsUnit.Pixel);
            Font nfont = new Font(myFontName, NextStopFontSize, FontStyle.Regular, GraphicsUnit.Pixel);
            Font mfont = new Font(myFontName, MsgFontSize, FontStyle.Regular, GraphicsUnit.Pixel);

            //アイコンのフォントサイズ決定、表示サイズ調査
            switch (Route.Length)
            {
                // Longer codes get smaller text so they stay inside the 400-pixel icon: one
                // character gets 240 px, two get 160, three get 100, and four or more, or an empty
                // code, get 80.
                case 1:
                    iconFontSize = ICON_FSIZE_1;
                    break;
                case 2:
                    iconFontSize = ICON_FSIZE_2;
                    break;
                case 3:
                    iconFontSize = ICON_FSIZE_3;
                    break;
                case 4:
                default:
                    iconFontSize = ICON_FSIZE_4;
                    break;
            }
            Font ifont = new Font(myFontName, iconFontSize, FontStyle.Regular, GraphicsUnit.Pixel);
            // Even at 80 px a long code can exceed the icon width, so it is still cut to 400
            // pixels.
            str = AdjustStringText(Route, g, ifont, iconTxtRect.Width);
            // iconSf centres the code on both axes over the icon drawn by
            // InitializeRouteInfoBitmap.
            g.DrawString(str, ifont, new SolidBrush(RouteiconFCol), iconTxtRect, iconSf);

            //行先の表示
            str = AdjustStringText(RouteName, g, rfont, routeTxtRect.Width);
            g.DrawString(str, rfont, new SolidBrush(RouteNameFCol), routeTxtRect);

            //先発や終着駅名の表示
            str = AdjustStringText(Bounds, g, bfont, boundsTxtRect.Width);
            g.DrawString(str, bfont, new SolidBrush(BoundsFCol), boundsTxtRect);

            //次停車駅名の表示
            str = AdjustStringText(NextStop, g, nfont, NextStopTxtRect.Width);
            g.DrawString(str, nfont, new SolidBrush(NextFCol), NextStopTxtRect);

            //お知らせ情報の表示
            g.DrawString(Message, mfont, new SolidBrush(MessageFCol), serviceTxtRect);

            rfont.Dispose();
            bfont.Dispose();
            nfont.Dispose();
            mfont.Dispose();
            ifont.Dispose();
            g.Dispose();

            // The caller receives the field itself, not a copy, so it changes on the next call.
            return myBitmap;
        }

        /// <summary>
        /// dirpath may also be a file path; if it has an extension only its directory part is used,
        /// so "out/board.png" becomes "out". The directory is created when missing.
        /// </summary>
        public string SaveRouteInfoImage(Bitmap bmp, string dirpath, string filename, System.Drawing.Imaging.ImageFormat fmt)
        {
            bool b = true;
            string RtnFilePath;
            try
            {
                //出力パスチェック
                if (dirpath.Length != 0)
                {
                    //拡張子の有無確認
                    RtnFilePath = System.IO.Path.GetExtension(dirpath);
                    if (RtnFilePath.Length != 0)
                    {
                        //パスのみ分離
                        dirpath = System.IO.Path.GetDirectoryName(dirpath);
                    }
                    if (System.IO.Directory.Exists(dirpath) == false)
                    {
                        //出力先ディレクトリが存在しない場合はフォルダを作成する
                        System.IO.Directory.CreateDirectory(dirpath);
                    }
                    // filename is appended directly, so the directory must end with a separator; a
                    // root such as "C:\" or "/" already does.
                    if (dirpath.EndsWith("\\") == false && dirpath.EndsWith("/") == false)
                    {
                        dirpath = dirpath + System.IO.Path.DirectorySeparatorChar;
                    }
                }
                else
                {
                    // An empty directory, an empty file name or a null format each mark the
                    // request invalid, and then nothing is saved.
                    b = false;
                }

                //ファイル名チェック
                if (filename.Length != 0)
                {
                }
                else
                {
                    b = false;
                }

                //フォーマットチェック
                if (fmt == null)
                {
                    b = false;
                }

                if (b == false)
                {
                    RtnFilePath = "";
                }
                else
                {
                    //戻り値用のフルパスを作成しファイルを保存
                    RtnFilePath = dirpath + filename;

                    // JPEG goes through an explicitly found encoder so its quality can be set to
                    // 100; other formats use the format's default encoder.
                    if (fmt == System.Drawing.Imaging.ImageFormat.Jpeg)
                    {
                        System.Drawing.Imaging.ImageCodecInfo jpgEncoder = null;
                        System.Drawing.Imaging.ImageCodecInfo[] ImageEncoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();//インストール済みのImageCodecInfoの配列を取得
                        foreach (System.Drawing.Imaging.ImageCodecInfo enc in ImageEncoders)
                        {
                            // The installed encoders are scanned for the one whose FormatID
                            // matches the JPEG format GUID.
                            if (enc.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid)
                            {
                                jpgEncoder = enc;
                                break;
                            }
                        }
                        //JPEG保存時の画質を設定
                        long Qualityvalue = 100L;
                        System.Drawing.Imaging.EncoderParameter ep = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, Qualityvalue);
                        System.Drawing.Imaging.EncoderParameters eps = new System.Drawing.Imaging.EncoderParameters(1);
                        eps.Param[0] = ep;

                        //JPEGで保存
                        bmp.Save(RtnFilePath, jpgEncoder, eps);
                    }
                    else
                    {
                        //JPEG以外フォーマットで保存
                        bmp.Save(RtnFilePath, fmt);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as a null argument, a directory that cannot be created or a
                // failed save, is reported only by the empty return value.
                RtnFilePath = "";
            }

            return RtnFilePath;
        }

        /// <summary>
        /// Widths or heights of zero or less fall back to 1024x768.
        /// </summary>
        private void InitializeInfoImage(int Width, int Height)
        {
            //画面サイズの決定
            if (Width > 0 && Height > 0)
            {
                szBitmap = new Size(Width, Height);
            }
            else
            {
                szBitmap = new Size(DEF_BMP_W, DEF_BMP_H);
            }

            //アイコンサイズ
            szIcon = new Size(DEF_ICON_W, DEF_ICON_H);

            //行先表示のフォントサイズ
            routeFontSize = ROUTENAME_FSIZE;
            //先発/次発表示のフォントサイズ
            boundsFontSize = BOUNDS_FSIZE;
            //次停車駅のフォントサイズ
            NextStopFontSize = NEXTSTOP_FSIZE;
            //おしらせ情報のフォントサイズ
            MsgFontSize = INFO_FSIZE;

            //行先表示先サイズ
            routeTxtRect = new Rectangle(20, 20, ROUTENAME_TEXT_W, 72);
            // Rows are stacked from these steps: route at y 20, bounds at 20+60+20 = 100, next
            // stop at 100+32+10 = 142, and the message area at 142+32+30 = 204.
            int h = ROUTENAME_TEXT_H;
            boundsTxtRect = new Rectangle(20, routeTxtRect.Top + h + 20, BOUNDS_TEXT_W, 38);
            h = BOUNDS_TEXT_H;
            NextStopTxtRect = new Rectangle(20, boundsTxtRect.Top + h + 10, NEXT_TEXT_W, 38);
            h = NEXT_TEXT_H;
            serviceTxtRect = new Rectangle(20, NextStopTxtRect.Top + h + 30, MSG_TEXT_W, MSG_TEXT_H);
            // The icon sits in the bottom-right corner: x = 1024-20-400 = 604 and y = 768-20-400 =
            // 348.
            iconTxtRect = new Rectangle((szBitmap.Width - DEF_BLANK_W) - szIcon.Width, (szBitmap.Height - DEF_BLANK_H) - szIcon.Height, szIcon.Width, szIcon.Height);

            //アイコンの文字格納先
            iconSf = new StringFormat();
            iconSf.Alignment = StringAlignment.Center;
            iconSf.LineAlignment = StringAlignment.Center;

            //サイズ指定で作成
            myBitmap = new Bitmap(szBitmap.Width, szBitmap.Height);
            specIcon = new Bitmap(szIcon.Width, szIcon.Height);
        }

        /// <summary>
        /// A null brush falls back to black.
        /// </summary>
        private Brush InitializeImageBackColor(Brush BackColor)
        {
            Brush mybcol;

            //指定がなければ背景を黒に指定
            if (BackColor == null)
            {
                mybcol = Brushes.Black;
            }
            else
            {
                mybcol = BackColor;
            }
            return mybcol;
        }

        private void InitializeIconImage(Bitmap Icon)
        {
            Graphics g = Graphics.FromImage(specIcon);

            //スペシャルアイコンの作成(DefaultはRoyalBlue)
            if (Icon == null)
            {
                //指定がなければデフォルトの色で円を入れておく
                g.FillEllipse(Brushes.RoyalBlue, 0, 0, szIcon.Width, szIcon.Height);
            }
            else
            {
                // This changes the caller's bitmap in place before it is scaled to 400x400.
                Icon.MakeTransparent();
                g.DrawImage(Icon, 0, 0, szIcon.Width, szIcon.Height);
            }
            g.Dispose();
        }

        /// <summary>
        /// Layers are painted in order, background, blue band, red line, then icon, so each layer
        /// covers the one before it.
        /// </summary>
        private void InitializeRouteInfoBitmap(System.Drawing.Brush backcol)
        {
            Graphics g = Graphics.FromImage(myBitmap);
            g.FillRectangle(backcol, 0, 0, szBitmap.Width, szBitmap.Height);
            //背景矩形(ラインカラー)
            g.FillRectangle(new SolidBrush(CtaRectCol), 0, 0, szBitmap.Width, serviceTxtRect.Top - 20);   //テキストボックスの一つ前の座標までとする
            // The two-pixel line at y 182 lies over the band's last two rows.
            g.FillRectangle(new SolidBrush(CtaLineCol), 0, (serviceTxtRect.Top - 22), szBitmap.Width, 2);

            //特殊背景を入れる
            g.DrawImage(specIcon, iconTxtRect);
            g.Dispose();
        }

        /// <summary>
        /// Drops characters from the end, one per pass, until the measured width fits; for a
        /// 10-character text the passes measure 10, 9, 8 and so on characters. An empty input is
        /// returned unchanged.
        /// </summary>
        private string AdjustStringText(string sourcestr, Graphics g, Font f, int width)
        {
            string buff = sourcestr;

            bool fin;
            int cnt = 1;
            if (sourcestr.Length == 0)
            {
                fin = true;
            }
            else
            {
                fin = false;
            }
            while (fin == false)
            {
                if (g.MeasureString(buff, f).Width > width)
                {
                    // When the count reaches the full length the text becomes empty, which
                    // measures narrow enough to end the loop on the next pass.
                    if ((sourcestr.Length - cnt) >= 0)
                    {
                        buff = sourcestr.Substring(0, sourcestr.Length - cnt);
                        cnt = cnt + 1;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            return buff;
        }

    }
}

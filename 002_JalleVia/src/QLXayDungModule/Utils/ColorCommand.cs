/*
 * Maps status IDs and violation-type codes to theme colours read from the application's resource
 * dictionary.
 */
using System;
using ShareXayDung.Enums;
using Xamarin.Forms;

namespace QLXayDungModule.Utils
{
    public class ColorCommand
    {
        public static Color TinhTrangByID(int tinhTrangID)
        {
            // Yellow is the fallback for any ID without a case below, for example 0, 5 or 7; IDs 1
            // to 4 and 6 each replace it.
            Color colorView = (Color)Application.Current.Resources["ColorYellow"]; ;

            switch (tinhTrangID)
            {
                case 1:
                    colorView = (Color)Application.Current.Resources["ColorBlue"];
                    break;
                case 2:
                    colorView = (Color)Application.Current.Resources["ColorOrange"];
                    break;
                case 3:
                    colorView = (Color)Application.Current.Resources["ColorPurple"];
                    break;
                case 4:
                    colorView = (Color)Application.Current.Resources["ColorRed"];
                    break;
                case 6:
                    colorView = (Color)Application.Current.Resources["ColorGreen"];
                    break;
                default:
                    break;
            }


            return colorView;

        }

        /// <summary>
        /// Compares with the enum member's name, case-sensitive and ordinal: "xu_phat_khong_phep"
        /// gives red and any other code orange. maLoaiVP must not be null, because Equals is called
        /// on it.
        /// </summary>
        public static Color LoaiViPhamByMaLoai(string maLoaiVP)
        {
            Color colorView = Color.DarkBlue;

            if (maLoaiVP.Equals(LoaiViPhamXayDung.xu_phat_khong_phep.ToString()))
            {
                colorView = (Color)Application.Current.Resources["ColorRed"];
            }
            else
            {
                colorView = (Color)Application.Current.Resources["ColorOrange"];
            }

            return colorView;
        }

    }
}

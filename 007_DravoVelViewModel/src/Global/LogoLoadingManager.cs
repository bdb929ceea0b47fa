/*
 * Builds, on first call, the 75 pack-URI paths of the launch animation frames and returns that
 * same cached list on every later call.
 */
using System.Collections.Generic;

namespace DravoVel.ViewModel.Global
{
    public class LogoLoadingManager
    {
        private static string _ImageRelativePath = @"pack://application:,,,/Theme/Images/Launch/";
        private static string _ImagePrefix = "launch_00";
        private static List<string> _ImagePaths = new List<string>();

        public static List<string> GetImagePaths()
        {
            if (_ImagePaths.Count <= 0)
            {
                for (int i = 0; i < 75; i++)
                {
                    // D3 pads to three digits, so i = 7 gives launch_00007.png and i = 74 gives
                    // launch_00074.png.
                    string num = i.ToString("D3");
                    string imageName = _ImageRelativePath + _ImagePrefix + num + ".png";
                    _ImagePaths.Add(imageName);
                }
            }
            return _ImagePaths;
        }

    }

}

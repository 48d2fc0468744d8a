/*
 * Maps a camera series and open state to an icon resource file name. Two fixed tables hold the
 * names: the 96px images are for opened cameras, and the 48px images are for every other state.
 * GetIconNameForCamera picks the table by state, and GetIconName then looks the series up in it. A
 * series with no entry falls back to the table's Other entry, which both tables contain, so the
 * lookup never misses.
 */
using System.Collections.Generic;
using Basler.Pylon.Controls.Common.Cameras;

namespace Basler.Pylon.Controls.Common.Helpers
{
    /// <summary>
    /// Provides resource names for camera icon images by camera series.
    /// </summary>
    public static class CameraIconNameList
    {
        /// <summary>
        /// Icons for opened cameras; Other and Emulator share the default image, so an emulated
        /// camera looks the same as an unrecognised one.
        /// </summary>
        private static readonly Dictionary<CameraSeries, string> OpenedCameraIcons = 
            new Dictionary<CameraSeries, string> {
                { CameraSeries.A100, "cameraFotos-96px-A100.png" },
                { CameraSeries.A600, "cameraFotos-96px-A600.png" },
                { CameraSeries.Ace, "cameraFotos-96px-ace.png" },
                { CameraSeries.Aviator, "cameraFotos-96px-aviator.png" },
                { CameraSeries.Dart, "cameraFotos-96px-dart.png" },
                { CameraSeries.Pilot, "cameraFotos-96px-pilot.png" }, 
                { CameraSeries.Racer, "cameraFotos-96px-racer.png" },
                { CameraSeries.Runner, "cameraFotos-96px-runner.png" },
                { CameraSeries.Sprint, "cameraFotos-96px-sprint.png" },
                { CameraSeries.Scout, "cameraFotos-96px-scout.png" },
                { CameraSeries.Other, "cameraFotos-96px-default.png" },
                { CameraSeries.Emulator, "cameraFotos-96px-default.png" }
        };

        /// <summary>
        /// Same keys as the opened table but with 48px files, so a change of state only switches
        /// the size variant of the same picture.
        /// </summary>
        private static readonly Dictionary<CameraSeries, string> NotOpenedCameraIcons =
            new Dictionary<CameraSeries, string> {
                { CameraSeries.A100, "cameraFotos-48px-A100.png" },
                { CameraSeries.A600, "cameraFotos-48px-A600.png" },
                { CameraSeries.Ace, "cameraFotos-48px-ace.png" },
                { CameraSeries.Aviator, "cameraFotos-48px-aviator.png" },
                { CameraSeries.Dart, "cameraFotos-48px-dart.png" },
                { CameraSeries.Pilot, "cameraFotos-48px-pilot.png" }, 
                { CameraSeries.Racer, "cameraFotos-48px-racer.png" },
                { CameraSeries.Runner, "cameraFotos-48px-runner.png" },
                { CameraSeries.Sprint, "cameraFotos-48px-sprint.png" },
                { CameraSeries.Scout, "cameraFotos-48px-scout.png" },
                { CameraSeries.Other, "cameraFotos-48px-default.png" },
                { CameraSeries.Emulator, "cameraFotos-48px-default.png" }
        };

        /// <summary>
        /// Gets icon resource name for specified camera series and state.
        /// </summary>
        /// <param name="series">CameraSeries Enum</param>
        /// <param name="state">CameraState Enum</param>
        /// <returns><see cref="string"/> icon resource name.</returns>
        public static string GetIconNameForCamera(CameraSeries series, CameraState state)
        {
            // Only CameraState.Opened selects the 96px table; any other state value gets the 48px
            // icon.
            return state == CameraState.Opened ? GetIconName(OpenedCameraIcons, series) : GetIconName(NotOpenedCameraIcons, series);
        }

        private static string GetIconName(Dictionary<CameraSeries, string> icons, CameraSeries series)
        {
            // A series without its own entry uses the Other key instead, e.g. such a series in a
            // not-opened state yields "cameraFotos-48px-default.png".
            return icons.ContainsKey(series) ? icons[series] : icons[CameraSeries.Other];
        }
    }
}

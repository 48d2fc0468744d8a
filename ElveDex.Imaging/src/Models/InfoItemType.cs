/*
 * Kinds of info items: a name plus each measurement quantity IMeasurement exposes except Center.
 */
using System.Windows;
using Catel.Collections;
using Catel.Data;
using Catel.IoC;
using Catel.Services;
using ElveDex.Common.Models;
using ElveDex.Imaging.Resources;

namespace ElveDex.Imaging.Models
{
    public enum InfoItemType
    {
        Name, Width, Height, Area, Perimeter, Angle, Radius, Length,Distance
    }
}

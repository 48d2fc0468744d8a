using System.Windows;

namespace ElveDex.Common.Services.Priniting
{
    /// <summary>
    /// Интерфейс для объектов, поддерживающих печать через механизм XpsService.
    /// </summary>
    public interface IPrintableService
    {
        /// <summary>
        /// Получить XPS документ.
        /// </summary>
        /// <returns></returns>
        WrapXpsDocument GetXpsDocument(Size pageSettings, Size pageMargin, Scaling scaling);
    }
}

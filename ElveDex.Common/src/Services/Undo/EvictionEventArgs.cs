using System;

namespace ElveDex.Common.Services.Undo
{
    /// <summary>
    /// Аргументы для события <see cref="UndoManager.Evicting"/>.
    /// </summary>
    public class EvictionEventArgs : EventArgs
    {
        // members

        private readonly int count;

        // constructors

        /// <summary>
        /// Создает новый экземпляр <see cref="EvictionEventArgs"/>.
        /// </summary>
        /// <param name="count">Кол-во прототипов действий, которые не вошли в отмену.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public EvictionEventArgs(int count)
        {
            // A zero count is allowed and means no action prototypes were trimmed.
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            this.count = count;
        }

        // properties

        /// <summary>
        /// Возвращает кол-во прототипов действий, которые не вошли в отмену.
        /// </summary>
        public int Count
        {
            get
            {
                return this.count;
            }
        }
    }
}

using System;

namespace ElveDex.Common.Services.Undo
{
    /// <summary>
    /// Предоставляет данные для событий менеджера действий.
    /// </summary>
    public class UndoManagerEventArgs : EventArgs
    {
        /// <summary>
        /// No arguments are validated here, so an empty Guid can reach handlers as either ID.
        /// </summary>
        public UndoManagerEventArgs(Guid id, UndoManagerActionType actionType, Guid prevActionId)
        {
            Id = id;
            ActionType = actionType;
            PrevActionId = prevActionId;
        }

        /// <summary>
        /// Возращает ID действия, на которое указывает менеджер.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Возвращает тип действия.
        /// </summary>
        public UndoManagerActionType ActionType { get; private set; }

        /// <summary>
        /// Возвращает ID предыдущего действия.
        /// </summary>
        public Guid PrevActionId { get; private set; }
    }
}

/*
 * Creates undo managers, each with its own chunk provider from one shared chunk manager in the
 * system temp folder; eviction uses a policy built from 1000 * 1024 * 1024 = 1,048,576,000 and
 * long.MaxValue.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace ElveDex.Common.Services.Undo
{
	class UndoService : IUndoService
	{
		readonly ChunkManager chunkManager;

		public UndoService()
		{
			this.chunkManager = new ChunkManager(Path.GetTempPath(),
				new AvailableSpaceChunkEvictionPolicy(1000L * 1024 * 1024, long.MaxValue));
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "...")]
		public IUndoManager CreateUndoManager()
		{
			return new UndoManager(chunkManager.CreateProvider());
		}
	}
}

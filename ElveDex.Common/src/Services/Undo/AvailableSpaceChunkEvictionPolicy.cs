using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ElveDex.Common.Services.Undo
{
    /// <summary>
    /// Asks for eviction while the free space on the drive of the chunk folder is below the lower
    /// bound, or while all chunks together take more than the upper bound.
    /// </summary>
    internal class AvailableSpaceChunkEvictionPolicy : IChunkEvictionPolicy
    {
        private readonly long minAvailableSpace;

        private readonly long maxTotalLength;

        public AvailableSpaceChunkEvictionPolicy(long minAvailableSpace, long maxTotalLength)
        {
            if (minAvailableSpace < 0)
            {
                throw new ArgumentOutOfRangeException("minAvailableSpace");
            }
            if (maxTotalLength < 0)
            {
                throw new ArgumentOutOfRangeException("maxTotalLength");
            }

            this.minAvailableSpace = minAvailableSpace;
            this.maxTotalLength = maxTotalLength;
        }

        public bool MustEvictChunk(string path, IEnumerable<IChunk> chunks)
        {
            var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
            if (drive.AvailableFreeSpace < this.minAvailableSpace)
            {
                return true;
            }

            // Disposed chunks have closed streams and no longer take any space.
            var totalLength = chunks.Where(chunk => chunk.IsAvailable).Sum(chunk => chunk.TotalLength);
            return totalLength > this.maxTotalLength;
        }
    }
}

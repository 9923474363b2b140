using System;
using System.Collections.Generic;
using System.Linq;

namespace MC7Plus.Runner.ValueAccess
{
    /// <summary>
    /// Splits a sequence into fixed-size groups so each group can be read in one request.
    /// </summary>
    public class ChunkReader
    {
        private readonly int m_chunkSize;

        public ChunkReader(int chunkSize)
        {
            this.m_chunkSize = chunkSize;
        }

        /// <summary>
        /// Lazy: readFn runs only as the result is enumerated.
        /// </summary>
        internal IEnumerable<R> ReadChunks<I, R>(IEnumerable<I> readItems, Func<IEnumerable<I>, R> readFn)
        {
            return this.Chunk(readItems).Select(readFn);
        }

        /// <summary>
        /// With size 3, five items give [a,b,c] and [d,e]; an empty source gives no chunks.
        /// </summary>
        private IEnumerable<IEnumerable<T>> Chunk<T>(IEnumerable<T> source)
        {
            // initialize some values
            var chunk = default(T[]);
            var i = 0;

            // loop through all the of the elements in our source
            foreach (var item in source)
            {
                // if we don't currently have a chunk to add to create
                // a new one at the length used to chunk the ienumerable
                chunk = chunk ?? new T[this.m_chunkSize];

                // add the element in the chunk and increase our counter
                chunk[i++] = item;

                // if we are at the length of our chunk length change return
                // the chunk and reset our variables
                if (i == this.m_chunkSize)
                {
                    yield return chunk;

                    // A new array is made for the next chunk, so a chunk already returned is never
                    // overwritten.
                    chunk = default;
                    i = 0;
                }
            }

            // this checks for the fewer elements than the chunk length
            // will force the last values to get returned
            if (chunk != default && i > 0)
            {
                // Trims the last chunk so it has no default-valued tail.
                Array.Resize(ref chunk, i);
                yield return chunk;
            }
        }
    }
}

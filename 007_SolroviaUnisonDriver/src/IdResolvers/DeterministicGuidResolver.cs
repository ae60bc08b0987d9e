/*
 * Builds a Guid from three fixed ints followed by the pk, so a given pk always yields the same
 * Guid and can be read back out of it.
 */
using System;
using Solrovia.Unison.Driver.IdResolvers.Definition;

namespace Solrovia.Unison.Driver.IdResolvers
{
    public class DeterministicGuidResolver : IDeterministicResolverDefintion
    {
        public DeterministicGuidResolver(int GuidIntA , int GuidIntB , int GuidIntC)
        {
            _guidIntA = GuidIntA;
            _guidIntB = GuidIntB;
            _guidIntC = GuidIntC;
        }
        private readonly int _guidIntA;
        private readonly int _guidIntB;
        private readonly int _guidIntC;

        public object CalculateId(int pk)
        {
            var ints = new[]
            {
                _guidIntA, _guidIntB , _guidIntC, pk
            };
            var bytes = new byte[16];
            // Sixteen bytes are four ints of four bytes each, copied in memory order, so the pk
            // lands in bytes 12 to 15.
            Buffer.BlockCopy(ints , 0, bytes ,0, 16);
            return new Guid(bytes);
        }

        public int CalculatePk(object id)
        {
            // ToByteArray uses the same layout as the Guid(byte[]) constructor, so CalculateId(7)
            // followed by CalculatePk returns 7.
            var bytes = ((Guid) id).ToByteArray();
            var ints = new int[4];
            Buffer.BlockCopy(bytes , 0 , ints , 0 , 16);
            return ints[3];
        }
        public bool IsEmptyId(object id)
        {
            // A non-null id that is not a Guid throws on the cast.
            return id == null || ((Guid) id).Equals(Guid.Empty);
        }


    }
}

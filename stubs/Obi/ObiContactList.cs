// Stand-in for the Obi particle physics engine's contact list (not served by any registry).
using System;

namespace Obi
{
    public class ObiContactList
    {
        ObiContact[] _data = new ObiContact[16];

        public int Count { get; private set; }

        /// <summary>
        /// The backing array; only the first Count entries hold contacts.
        /// </summary>
        public ObiContact[] Data => _data;

        public void Add(ObiContact contact)
        {
            if (Count == _data.Length)
                Array.Resize(ref _data, _data.Length * 2);
            _data[Count++] = contact;
        }
    }
}

// Stand-in for the Tower of JytToken.dll, the driver of a USB licence token that can't be had here.
// It stands for a machine with no token plugged in: every call answers IXNEVEL_TOKEN_NOT_FOUND and
// leaves its ref argument as it was, and no insert or remove ever happens, so no event is raised.
using System;
using IxnevelToken;

namespace IxnevelLeague
{
    public class Tower
    {
        public event Action TokenInserted { add { } remove { } }

        public event Action TokenRemoved { add { } remove { } }

        public int Passive(byte appId, ref bool isPermanent) => TokenConstants.IXNEVEL_TOKEN_NOT_FOUND;

        public int R(ref string sn) => TokenConstants.IXNEVEL_TOKEN_NOT_FOUND;

        public int Q(ref int mins) => TokenConstants.IXNEVEL_TOKEN_NOT_FOUND;

        public int W(int mins) => TokenConstants.IXNEVEL_TOKEN_NOT_FOUND;

        public int E(string password) => TokenConstants.IXNEVEL_TOKEN_NOT_FOUND;

        public int A(ref int agent) => TokenConstants.IXNEVEL_TOKEN_NOT_FOUND;
    }
}

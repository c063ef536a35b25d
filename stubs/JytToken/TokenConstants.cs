// Stand-in for the result codes of JytToken.dll, the library of a USB licence token that can't be
// had here. SUCCESS is 0; every other code is distinct and non-zero.
namespace IxnevelToken
{
    public static class TokenConstants
    {
        public const int IXNEVEL_TOKEN_SUCCESS = 0;
        public const int IXNEVEL_TOKEN_NO_LICENSE = 1;
        public const int IXNEVEL_TOKEN_EXPIRED = 2;
        public const int IXNEVEL_TOKEN_INVALID_LICENSE = 3;
        public const int IXNEVEL_TOKEN_LICENSE_USED = 4;
        public const int IXNEVEL_TOKEN_LICENSE_FULL = 5;
        public const int IXNEVEL_TOKEN_APP_FULL = 6;
        public const int IXNEVEL_TOKEN_NOT_FOUND = 7;
    }
}

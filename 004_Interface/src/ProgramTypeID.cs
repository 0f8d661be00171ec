/*
 * Only 2 and 3 are defined, so the default 0 matches no member.
 */
namespace Interface
{
  public enum ProgramTypeID
  {
    FBAScanIphoneDB = 2,

    FBAScanAndroidLive = 3
  }
}

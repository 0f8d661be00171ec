/*
 * The default value 0 is LaunchLogin, not None, so an unset field means LaunchLogin.
 */
namespace Interface
{
  public enum PredefinedAction
  {
    LaunchLogin = 0,
    None = 1,
    Reload = 2,
    Close = 3
  }
}

/*
 * Holds three avatar image URIs by size (small, normal and large) as plain mutable strings with no
 * validation. UserInfo exposes one, and its PhotoUri reads the normal size.
 */
namespace OAuth2.Models
{
    public class AvatarInfo
    {
        #region | Fields |

        private string _small;
        private string _normal;
        private string _large;

        #endregion

        #region | Properties |

        public string Small
        {
            get { return _small; }
            set { _small = value; }
        }

        public string Normal
        {
            get { return _normal; }
            set { _normal = value; }
        }

        public string Large
        {
            get { return _large; }
            set { _large = value; }
        }

        #endregion
    }
}

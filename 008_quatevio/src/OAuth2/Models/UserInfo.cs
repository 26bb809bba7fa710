/*
 * Profile data for an authenticated user: id, provider name, email, first and last name, and an
 * avatar set. The constructor creates the AvatarInfo and its setter is private, so callers fill in
 * its sizes in place instead of replacing it. PhotoUri reads the normal size.
 */
namespace OAuth2.Models
{
    public class UserInfo
    {
        #region | Fields |

        private string _id;
        private string _providerName;
        private string _email;
        private string _firstName;
        private string _lastName;
        private AvatarInfo _avatarUri;

        #endregion

        #region | Public Constructors |

        public UserInfo()
        {
            // PhotoUri dereferences AvatarUri, so without this instance it would throw a
            // NullReferenceException.
            AvatarUri = new AvatarInfo();
        }

        #endregion

        #region | Public Properties |

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string ProviderName
        {
            get { return _providerName; }
            set { _providerName = value; }
        }

        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        #endregion

        #region | [Deprecated] Public Properties |

        /// <summary>
        ///     Use AvatarUri instead.
        /// </summary>
        public string PhotoUri => AvatarUri.Normal;

        public AvatarInfo AvatarUri
        {
            get => _avatarUri;
            // Set only by the constructor, so the instance can be filled but not swapped out from
            // outside.
            private set => _avatarUri = value;
        }

        #endregion
    }
}

/*
 * Holds a user's id, login name, real name, password, email and kind as a serializable object, and
 * bases both hashing and text form on Username.
 */
using System;

namespace DtoRest
{
    [System.Serializable]
    public class UserDto
    {
        /// <summary>
        /// selveza_user is pinned to 1 and email_user follows as 2, so a new UserDto, whose type
        /// field starts at 0, holds neither member until Type is set.
        /// </summary>
        public enum userType {selveza_user = 1, email_user}
        public virtual System.String UserRealName
		{
			get
			{
				return userRealName;
			}
			
			set
			{
				userRealName = value;
			}
		}
        private System.String userRealName;
        public virtual long Id
        {
            get
            {
                return id;
            }
            set
            {
                this.id = value;
            }
        }
        private long id;
        public virtual System.String Username
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
            }
        }
        private System.String username;
        public virtual System.String Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }
        private System.String password;
        public virtual System.String Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
            }
        }
        private System.String email;
        public virtual UserDto.userType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        private UserDto.userType type;
        

        /// <summary>
        /// Hashes only by Username, so it throws NullReferenceException while Username is null;
        /// Equals is not overridden, so two separate objects with one name still compare unequal
        /// and a hashed collection keeps both.
        /// </summary>
        public override int GetHashCode()
        {
            return Username.GetHashCode();
        }

        /// <summary>
        /// Returns Username, which is null until it is set.
        /// </summary>
        public override String ToString()
        {
            return Username;
        }
    }
}

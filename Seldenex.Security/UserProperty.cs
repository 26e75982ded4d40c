/*
 * Named value attached to a User; the parameterless constructor and read/write properties let
 * XmlSerializer save it in the user file, with a Value of any type the serializer can write.
 */
using System;

namespace Seldenex.Security
{
    [Serializable]
    public class UserProperty
    {
        private string _Name;
        private object _Value;

        public UserProperty()
        {
        }

        public UserProperty(string n, object v)
        {
            _Name = n;
            _Value = v;
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        public object Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }
    }
}

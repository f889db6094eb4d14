// Stand-in for the maker's licensing framework and its licence server, which can't be had here.
// The validator always refuses: no key, setting or date makes a licence valid.
using System;

namespace Innovent.Framework.LicenseValidator
{
    /// <summary>The serial of a MYOB company file as the licence server knows it.</summary>
    public class MyobSerialMulti
    {
        public MyobSerialMulti(string serial)
        {
            Serial = serial;
        }

        public string Serial { get; }
    }

    /// <summary>The licence server's answer for one serial.</summary>
    public class LicenseValidationMultiEntity<T>
    {
        public bool IsValid { get; private set; }

        public bool IsMultiConfig { get; private set; }
    }

    /// <summary>The licence server stand-in: every check is refused.</summary>
    public class LicenseValidator
    {
        public LicenseValidationMultiEntity<MyobSerialMulti> IsLicenseValid(MyobSerialMulti serial, object settings)
        {
            return new LicenseValidationMultiEntity<MyobSerialMulti>();
        }
    }

    public class LicenseException : Exception
    {
        public LicenseException(string message) : base(message)
        {
        }

        public LicenseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

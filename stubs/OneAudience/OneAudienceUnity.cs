// Stand-in for the OneAudience analytics plug-in: keeps the e-mail address it is given; sends nothing.
using System;

public class OneAudienceUnity
{
    public static readonly OneAudienceUnity instance = new OneAudienceUnity();

    // The last address given, readable by a test.
    public string email_address;

    public void setEmailAddress(string email)
    {
        email_address = email;
    }
}

// Stand-in for the GrowthPush SDK: GrowthPush. Plain stand-in: it keeps the application, environment and
// sender it is given; no device token is requested from outside.
public sealed class GrowthPush
{
    public enum Environment { Unknown, Development, Production }

    static readonly GrowthPush instance = new GrowthPush();

    public static GrowthPush GetInstance() => instance;

    public string ApplicationId { get; private set; }
    public string CredentialId { get; private set; }
    public Environment CurrentEnvironment { get; private set; }
    public string SenderId { get; private set; }

    public void Initialize(string applicationId, string credentialId, Environment environment)
    {
        ApplicationId = applicationId;
        CredentialId = credentialId;
        CurrentEnvironment = environment;
    }

    public void RequestDeviceToken(string senderId) => SenderId = senderId;
}

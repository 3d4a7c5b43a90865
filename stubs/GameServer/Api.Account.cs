// Stand-in for the game's server: the account endpoints of the menu's jobs (HpAPIDef.s_REQUEST_METHOD_AND_URL):
// the transfer code and its password, the takeover on another device, and the maintenance answer switched by
// data/server.json. Answered with the client's own response classes from the user state. Plain replacement.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    sealed partial class Api
    {
        const string LinkCodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        const int LinkCodeDays = 30;

        partial void RouteAccount()
        {
            Route("POST", "api/auth/link_codes", IssueLinkCode);
            Route("POST", "api/auth/transfers/link_code", TakeOver);
        }

        // A new code for the signed-in user; the password is kept only as a salted hash.
        object IssueLinkCode(Call c)
        {
            var request = c.Read<HpRequestIssueTransferCode>();
            if (c.User == null) return Answer.Error(401, "", "Login required");
            if (string.IsNullOrEmpty(request.password) || request.password != request.password_confirmation)
                return Answer.Error(400, "CANCEL", "The password and its confirmation differ.", 400);
            string code;
            do code = new string(Enumerable.Range(0, 10).Select(_ => LinkCodeLetters[RandomNumberGenerator.GetInt32(LinkCodeLetters.Length)]).ToArray());
            while (store.State.Users.Any(u => u.LinkCode == code));
            c.User.LinkCode = code;
            c.User.LinkSalt = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            c.User.LinkPasswordHash = HashPassword(request.password, c.User.LinkSalt);
            c.User.LinkCodeExpiresAt = Now + LinkCodeDays * 24 * 3600;
            return new HpResponseIssueTransferCode
            {
                linkCode = code,
                expiresAt = DateTimeOffset.FromUnixTimeSeconds(c.User.LinkCodeExpiresAt).ToString("yyyy-MM-dd HH:mm:ss"),
            };
        }

        // Code and password checked; the user moves to the new device: a new secret for its login, the old
        // device's sessions ended, the code used up.
        object TakeOver(Call c)
        {
            var request = c.Read<HpRequestTransfer>();
            var user = store.State.Users.FirstOrDefault(u => u.LinkCode.Length > 0 && u.LinkCode == (request.code ?? "").Trim().ToUpperInvariant());
            if (user == null || user.LinkCodeExpiresAt < Now || !CryptographicOperations.FixedTimeEquals(
                    Encoding.ASCII.GetBytes(HashPassword(request.password ?? "", user.LinkSalt)), Encoding.ASCII.GetBytes(user.LinkPasswordHash)))
                return Answer.Error(400, "CANCEL", "The transfer code or password is wrong.", 400);
            user.UniqueId = string.IsNullOrEmpty(request.device.unique_id) ? c.UniqueId : request.device.unique_id;
            user.Secret = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            user.LinkCode = user.LinkSalt = user.LinkPasswordHash = "";
            foreach (var old in store.State.Tokens.Where(t => t.Value.UserId == user.Id).Select(t => t.Key).ToList()) store.State.Tokens.Remove(old);
            string identifier = Convert.ToBase64String(Encoding.UTF8.GetBytes(user.Secret + ":" + user.Id));
            return new HpResponseSignUp { userId = user.Id, sessionToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), identifier = identifier };
        }

        static string HashPassword(string password, string salt) =>
            Convert.ToHexString(Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), Convert.FromHexString(salt), 10000, HashAlgorithmName.SHA256, 32));

        // data/server.json "maintenance": { "on": true, "message": "..." } answers every API call with the
        // maintenance error (HTTP 503), which the client turns into its maintenance screen.
        Answer Maintenance()
        {
            if (!store.Settings.TryGetProperty("maintenance", out var m) || !m.GetProperty("on").GetBoolean()) return null;
            return Answer.Error(503, "SCHEDULED_MAINTENANCE", m.GetProperty("message").GetString());
        }
    }
}

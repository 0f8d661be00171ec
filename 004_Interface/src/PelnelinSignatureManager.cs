/*
 * Builds a hex signature for an Apple subscription change by chaining keyed hashes. A key made
 * from the scheme name and the password signs the formatted date, and each result then keys the
 * hash of the user ID, the subscription ID and the user-subscription pair in turn.
 */
using System;
using System.Globalization;
using System.Text;

namespace Interface
{
    public class PelnelinSignatureManager
    {
        public const string Scheme = "PELNELINSign";
        public const string AppleSubIdDefault = "SubscriptionByiOS";
        public const string ISO8601BasicDateTimeFormat = "yyyyMMddTHHmmssZ";

        public string CreatePelnelinSignatureForAppleSub(
            string pelnelinUserId,
            string password,
            string appleSubId,
            DateTime subscriptionChangeDate)
        {
            var key = Encoding.UTF8.GetBytes(Scheme + password);

            string subId = AppleSubIdDefault;
            if (!string.IsNullOrEmpty(appleSubId))
            {
                subId = appleSubId;
            }
            // The date is not converted to UTC; "T" and "Z" are written as literal characters.
            string subscriptionDateString = subscriptionChangeDate.ToString(
                ISO8601BasicDateTimeFormat,
                CultureInfo.InvariantCulture
                );
            // This pair uses appleSubId as passed, while the third hash uses subId. With a null or
            // empty appleSubId, the pair is the user ID followed by "||", while subId is
            // "SubscriptionByiOS".
            string subscriptionSignerStr = pelnelinUserId + "||" + appleSubId;

            var signature = HashUtils.GetKeyedHash(
                                HashUtils.GetKeyedHash(
                                    HashUtils.GetKeyedHash(
                                        HashUtils.GetKeyedHash(
                                            key,
                                            subscriptionDateString),
                                        pelnelinUserId),
                                    subId),
                                subscriptionSignerStr);
            return HashUtils.ToHex(signature);
        }
    }
}

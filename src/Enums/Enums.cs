/*
 * Maps named payment gateways and transaction states to explicit integer codes, so renumbering
 * changes their meaning. PaymentStatusEnum repeats TransStatus codes one to six and adds six more.
 */
namespace BelraDex.Desktop.POS.Enums
{
    public enum GatewayType
    {
        FrontLine=1,
        TransFirst=7,
        ProPay=12,
        Maestro=16,
        CardPointe=17
    }

    public enum TransStatus
    {
        Authorized = 1,
        Declined = 2,
        Refunded = 3,
        Voided = 4,
        Settled = 5,
        Pending = 6
    }

    public enum PaymentStatusEnum
    {
        Authorized = 1,
        Declined = 2,
        Refunded = 3,
        Voided = 4,
        Settled = 5,
        Pending = 6,
        PRE_AUTH = 7,
        Capture = 8,
        Sale = 9,
        Canceled = 10,
        IntegrationDeclined = 11,
        NotAuthorized = 12
    }
}

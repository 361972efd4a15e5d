// Resets the stand-ins of the outside services (push, SMS gateway, message and coupon web
// services) to their start: nothing kept, push service reachable, no SMS account enabled.
using XManager.SMSInterface;
using XManager.WebService;

namespace XManager.Stubs
{
    public static class OutsideServices
    {
        public static void Reset()
        {
            GeTuiControl.Reset();
            SendMessageControl.Reset();
            MessageInfoHelp.Reset();
            SaveCouponInfoHelp.Reset();
            XManager.WebService.MessageInfoService.MessageInfoService.Reset();
        }
    }
}

/*
 * String extension checks that match input against anchored regular expressions for email, QQ
 * number, WeChat ID and mobile number formats. A null input throws from Regex.
 */
using System.Text.RegularExpressions;

namespace DravoVel.Assist.FeedBack
{
    public static class JudgingTheNumber
    {
        public static bool IsEmail(this string input)
        {
            // 正则表达式用于匹配邮箱地址
            // 匹配规则：由字母、数字、下划线、点、加号和减号组成的用户名，后跟@，再后跟由字母、数字和减号组成的域名，然后是一个点和由字母、数字、减号和点组成的后缀
            string regexPattern = @"^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\.[a-zA-Z0-9-.]+$";

            return Regex.IsMatch(input, regexPattern);
        }

        public static bool IsQQ(this string input)
        {
            // QQ号至少5位数字，首位不为0
            Regex regex = new Regex(@"^[1-9][0-9]{4,}$");
            return regex.IsMatch(input);

        }

        public static bool IsWeChat(this string input)
        {
            // 正则表达式
            //微信号必须以字母开头（a-z,A-Z）
            //允许6-20个字节
            //允许字母、数字、下划线、减号
            string regexPattern = @"^[a-zA-Z]{1}[-_a-zA-Z0-9]{5,19}$";
            return Regex.IsMatch(input, regexPattern);
        }

        /// <summary>
        /// Exactly 11 digits starting with 1; spaces or a "+86" prefix fail.
        /// </summary>
        public static bool IsValidatePhoneNumber(this string phoneNumber)
        {
            // 校验手机号码是否为11位数字
            Regex phoneRegex = new Regex(@"^1[0-9]{10}$");
            return phoneRegex.IsMatch(phoneNumber);
        }
    }
}

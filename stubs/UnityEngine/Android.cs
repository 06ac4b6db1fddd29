// Stand-in for Unity 4's Android bridge (AndroidJavaClass/AndroidJavaObject) and, behind it, the
// phone's activity with its carrier-billing SDK. "com.unity3d.player.UnityPlayer"'s static
// "currentActivity" is that activity. Its "purchase" answers unpaid: on the next frame it sends
// onFailed(id) to the GameObject named "Normerix1Manager", as the Java side would with
// UnitySendMessage; only a test can make it answer onSuccess(id) (PlayerLoop.BillingPaid). Every
// other call returns the default value: no ads, no more games, no activation-code prompt, no
// channel name.

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android " + m_className + "." + methodName + "(" + string.Join(", ", args) + ")");
            if (m_className == "currentActivity" && methodName == "purchase" && args.Length == 1)
            {
                string payId = args[0] as string;
                string answer = PlayerLoop.BillingPaid ? "onSuccess" : "onFailed";
                PlayerLoop.RunNextFrame(() =>
                {
                    GameObject receiver = GameObject.Find("Normerix1Manager");
                    if (receiver != null)
                        receiver.SendMessage(answer, payId, SendMessageOptions.DontRequireReceiver);
                });
            }
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Debug.Log("Android " + m_className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (m_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("currentActivity");
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

/*
 * Wraps one-off calls to static members of Java classes on Android. Each method opens an
 * AndroidJavaClass for the given name, then calls or reads the member. The handle is disposed
 * through using, so no Java reference is kept between calls.
 */
using UnityEngine;

public class UnityCallAndroid{
    /// <summary>
    /// 调用Android类中的静态方法
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="javaClassName">类名</param>
    /// <param name="methodName">方法名</param>
    /// <param name="args">传递的参数值</param>
    /// <returns></returns>
    public static T CallStaticFunction<T>(string javaClassName, string methodName, params object[] args) {
        using (var jc = new AndroidJavaClass(javaClassName)) {
            // T must be a type the call can convert the Java result to, such as a primitive,
            // string or AndroidJavaObject.
            return jc.CallStatic<T>(methodName, args);
        }
    }

    /// <summary>
    /// 调用Android类中的方法
    /// </summary>
    /// <param name="methodName"></param>
    /// <param name="args"></param>
    public static void CallStaticFunction(string javaClassName, string methodName, params object[] args) {
        using (AndroidJavaClass jc = new AndroidJavaClass(javaClassName)) {
            jc.CallStatic(methodName, args);
        }
    }

    /// <summary>
    /// 调用Android类中的静态变量
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="methodName"></param>
    /// <returns></returns>
    public static T GetStaticVariable<T>(string javaClassName, string methodName) {
        using (var jc = new AndroidJavaClass(javaClassName)) {
            // Despite the parameter name, this reads the static field with that name.
            return jc.GetStatic<T>(methodName);
            
        }
    }
}

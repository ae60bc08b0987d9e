using System;
using System.Reflection;
using System.Reflection.Emit;

namespace WELNETEC
{
    /// <summary>
    /// 反射辅助器，借助Emit来实现反射
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// 获取动态方法执行器
        /// </summary>
        /// <param name="pType">类型</param>
        /// <param name="fi">字段</param>
        /// <returns></returns>
        public static GetValueDelegate CreateGetFieldDelegate(Type pType, FieldInfo fi)
        {
            // The method is hosted on pType with skipVisibility true, so the emitted IL can read
            // private fields of that type.
            DynamicMethod dynamicGet = new DynamicMethod("DynamicGetField",
                                                         typeof(object),
                                                         new Type[] { typeof(object) },
                                                         pType,
                                                         true);
            ILGenerator getGenerator = dynamicGet.GetILGenerator();

            getGenerator.Emit(OpCodes.Ldarg_0);
            // A struct's field is read from inside its box, as in the property getter below.
            if (fi.DeclaringType.IsValueType)
            {
                getGenerator.Emit(OpCodes.Unbox, fi.DeclaringType);
            }
            getGenerator.Emit(OpCodes.Ldfld, fi);
            // Value-type fields must be boxed to match the object return type; reference fields
            // are returned as they are.
            if (fi.FieldType.IsValueType)
            {
                getGenerator.Emit(OpCodes.Box, (System.Type)fi.FieldType);
            }
            getGenerator.Emit(OpCodes.Ret);

            return (GetValueDelegate)dynamicGet.CreateDelegate(typeof(GetValueDelegate));
        }

        /// <summary>
        /// 获取动态方法执行器
        /// </summary>
        /// <param name="pi">属性</param>
        /// <returns></returns>
        public static GetValueDelegate CreateGetPropertyDelegate(PropertyInfo pi)
        {
            // The instance is cast or unboxed to the declaring type, and value-type results are
            // boxed to match the object return type.
            MethodInfo getter = pi.GetGetMethod(true);
            DynamicMethod dynamicGet = new DynamicMethod("DynamicGetProperty",
                                                         typeof(object),
                                                         new Type[] { typeof(object) },
                                                         pi.DeclaringType,
                                                         true);
            ILGenerator getGenerator = dynamicGet.GetILGenerator();
            getGenerator.Emit(OpCodes.Ldarg_0);
            if (pi.DeclaringType.IsValueType)
            {
                getGenerator.Emit(OpCodes.Unbox, pi.DeclaringType);
                getGenerator.EmitCall(OpCodes.Call, getter, null);
            }
            else
            {
                getGenerator.Emit(OpCodes.Castclass, pi.DeclaringType);
                getGenerator.EmitCall(OpCodes.Callvirt, getter, null);
            }
            if (pi.PropertyType.IsValueType)
            {
                getGenerator.Emit(OpCodes.Box, pi.PropertyType);
            }
            getGenerator.Emit(OpCodes.Ret);
            return (GetValueDelegate)dynamicGet.CreateDelegate(typeof(GetValueDelegate));
        }

        /// <summary>
        /// 设置动态方法执行器
        /// </summary>
        /// <param name="pType">类型</param>
        /// <param name="fi">字段</param>
        /// <returns></returns>
        public static SetValueDelegate CreateSetFieldDelegate(Type pType, FieldInfo fi)
        {
            DynamicMethod dynamicSet = new DynamicMethod("DynamicSetField",
                                                         typeof(void),
                                                         new Type[] { typeof(object), typeof(object) },
                                                         pType,
                                                         true);
            ILGenerator setGenerator = dynamicSet.GetILGenerator();
            // Ldarg_0 is used as the instance with no cast, so pObject must be an instance of the
            // field's declaring type; a struct's box is unboxed so the field is written inside it.
            setGenerator.Emit(OpCodes.Ldarg_0);
            if (fi.DeclaringType.IsValueType)
            {
                setGenerator.Emit(OpCodes.Unbox, fi.DeclaringType);
            }
            setGenerator.Emit(OpCodes.Ldarg_1);
            if (fi.FieldType.IsValueType)
            {
                // Unbox_Any turns the boxed argument back into the field type, so passing a value
                // of the wrong type throws InvalidCastException.
                setGenerator.Emit(OpCodes.Unbox_Any, (System.Type)fi.FieldType);
            }
            setGenerator.Emit(OpCodes.Stfld, fi);
            setGenerator.Emit(OpCodes.Ret);
            return (SetValueDelegate)dynamicSet.CreateDelegate(typeof(SetValueDelegate));
        }

        /// <summary>
        /// 设置动态方法执行器
        /// </summary>
        /// <param name="pi">属性</param>
        /// <returns></returns>
        public static SetValueDelegate CreateSetPropertyDelegate(PropertyInfo pi)
        {
            // The same cast rule applies here, and a property without a setter passes null,
            // which makes EmitCall throw.
            MethodInfo setter = pi.GetSetMethod(true);
            DynamicMethod dynamicSet = new DynamicMethod("DynamicSetProperty",
                                                         typeof(void),
                                                         new Type[] { typeof(object), typeof(object) },
                                                         pi.DeclaringType,
                                                         true);
            ILGenerator setGenerator = dynamicSet.GetILGenerator();
            setGenerator.Emit(OpCodes.Ldarg_0);
            if (pi.DeclaringType.IsValueType)
            {
                setGenerator.Emit(OpCodes.Unbox, pi.DeclaringType);
            }
            else
            {
                setGenerator.Emit(OpCodes.Castclass, pi.DeclaringType);
            }
            setGenerator.Emit(OpCodes.Ldarg_1);
            setGenerator.Emit(OpCodes.Unbox_Any, pi.PropertyType);
            setGenerator.EmitCall(pi.DeclaringType.IsValueType ? OpCodes.Call : OpCodes.Callvirt, setter, null);
            setGenerator.Emit(OpCodes.Ret);
            return (SetValueDelegate)dynamicSet.CreateDelegate(typeof(SetValueDelegate));
        }

        public delegate object GetValueDelegate(object pObject);
        public delegate void SetValueDelegate(object pObject, object pValue);
    }
}

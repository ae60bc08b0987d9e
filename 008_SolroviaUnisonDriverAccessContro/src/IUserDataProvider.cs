/*
 * Reads and writes per-user data fields through typed property expressions. ConvertTo builds an
 * object of a class with a parameterless constructor from a user, and GetUserData lists the
 * entries for a user key. The Get and Set overloads cover bool, int, string and enum properties,
 * each chosen by a lambda on a class T.
 */
namespace Solrovia.Unison.Driver.AccessControl
{
    using Solrovia.Unison.Model.Entities;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    public interface IUserDataProvider
    {
        TUserDataClass ConvertTo<TUserDataClass>(User user) where TUserDataClass : new();

        IEnumerable<UserData> GetUserData(int userPk);
        bool GetProperty<T>(User user, Expression<Func<T, bool>> property);
        int GetProperty<T>(User user, Expression<Func<T, int>> property);
        string GetProperty<T>(User user, Expression<Func<T, string>> property);
        TEnum GetProperty<T, TEnum>(User user, Expression<Func<T, TEnum>> property) where TEnum : struct, IConvertible;

        void SetProperty<T>(User user, Expression<Func<T, bool>> property, bool value);
        void SetProperty<T>(User user, Expression<Func<T, int>> property, int value);
        void SetProperty<T>(User user, Expression<Func<T, string>> property, string value);
        void SetProperty<T, TEnum>(User user, Expression<Func<T, TEnum>> property, TEnum value) where TEnum : struct, IConvertible;
    }
}

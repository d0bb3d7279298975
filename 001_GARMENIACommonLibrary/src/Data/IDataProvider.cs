/*
 * Declares a database access contract built on ADO.NET's provider-neutral DbProviderFactory,
 * DbConnection and DbCommand types, so callers can work against whichever provider an
 * implementation chooses. Its members fall into three groups: configuration properties, factory
 * methods for connections, parameters and commands, and Execute methods that return a reader, a
 * scalar, an int, a DataTable or IDalBase objects. Each Execute family starts from an overload
 * taking only command text and grows to a full overload ending in a params parameter array.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace GARMENIA.CommonLibrary.Data
{
    public interface IDataProvider
    {
// ReSharper disable InconsistentNaming

        DbProviderFactory DbProviderFactory { get;}
        /// <summary>
        /// Read-only here, so the interface gives callers no way to change the connection string
        /// once a provider exists.
        /// </summary>
        string ConnectionString { get; }
        /// <summary>
        /// Unlike the other properties, this one and the next two have setters, so callers can
        /// change them on a shared provider between calls.
        /// </summary>
        CommandType DefaultCommandType { get; set; }
        CommandBehavior DefaultCommandBehavior { get; set; }
        int DefaultCommandTimeout { get; set; }
        /// <summary>
        /// The dictionary reference cannot be replaced, but IDictionary itself still allows entries
        /// to be added or removed.
        /// </summary>
        IDictionary<string, string> Commands { get; }
// ReSharper restore InconsistentNaming

        DbConnection GetConnection();
        /// <summary>
        /// Later overloads add a direction, then a DbType and size. Because parameterValue is
        /// object, any value, including DBNull.Value, can be passed.
        /// </summary>
        IDbDataParameter GetIDbParameter(
            string parameterName, object parameterValue);
        IDbDataParameter GetIDbParameter(
            string parameterName, object parameterValue, ParameterDirection parameterDirect);
        IDbDataParameter GetIDbParameter(
            string parameterName, object parameterValue, ParameterDirection parameterDirect, DbType parameterDbType, int parameterSize);
        /// <summary>
        /// The overloads add a command type and then an int timeout, in the same order as the
        /// Execute families.
        /// </summary>
        DbCommand GetCommand();
        DbCommand GetCommand(string commandText);
        DbCommand GetCommand(
            string commandText, CommandType commandType);
        DbCommand GetCommand(
            string commandText, CommandType commandType, int commandTimeout);
        /// <summary>
        /// DbDataReader is IDisposable, so callers should dispose each reader they get back.
        /// </summary>
        DbDataReader ExecuteReader(string commandText);
        DbDataReader ExecuteReader(
            string commandText, CommandType commandType);
        DbDataReader ExecuteReader(
            string commandText, CommandType commandType, CommandBehavior commandBehavior);
        DbDataReader ExecuteReader(
            string commandText, CommandType commandType, CommandBehavior commandBehavior,
            params IDbDataParameter[] parameters);
        /// <summary>
        /// The result is typed object, so callers must cast it or check it before use.
        /// </summary>
        object ExecuteScalar(string commandText);
        object ExecuteScalar(
            string commandText, CommandType commandType);
        object ExecuteScalar(
            string commandText, CommandType commandType, 
            params IDbDataParameter[] parameters);
        int ExecuteNonQuery(string commandText);
        int ExecuteNonQuery(
            string commandText, CommandType commandType);
        int ExecuteNonQuery(
            string commandText, CommandType commandType,
            params IDbDataParameter[] parameters);
        /// <summary>
        /// This overload inserts an untyped argument named T before the parameters. It cannot come
        /// after them, because a params array must be last.
        /// </summary>
        int ExecuteNonQuery(
            string commandText, CommandType commandType,
            object T,
            params IDbDataParameter[] parameters);
        DataTable ExecuteDataTable(string commandText);
        DataTable ExecuteDataTable(
            string commandText, CommandType commandType);
        DataTable ExecuteDataTable(
            string commandText, CommandType commandType,
            params IDbDataParameter[] parameters);
        /// <summary>
        /// The new() constraint lets an implementation create each T through its parameterless
        /// constructor.
        /// </summary>
        IEnumerable<T> ExecuteEnumeration<T>(
            string commandText)
            where T : IDalBase, new();
        IEnumerable<T> ExecuteEnumeration<T>(
            string commandText, CommandType commandType)
            where T : IDalBase, new();
        IEnumerable<T> ExecuteEnumeration<T>(
            string commandText, CommandType commandType, CommandBehavior commandBehavior)
            where T : IDalBase, new();
        IEnumerable<T> ExecuteEnumeration<T>(
            string commandText, CommandType commandType, CommandBehavior commandBehavior,
            params IDbDataParameter[] parameters)
            where T : IDalBase, new();
        /// <summary>
        /// Same constraints as ExecuteEnumeration, but returns a single T instead of a sequence.
        /// </summary>
        T ExecuteSingleGet<T>(string commandText)
            where T : IDalBase, new();
        T ExecuteSingleGet<T>(
            string commandText, CommandType commandType)
            where T : IDalBase, new();
        T ExecuteSingleGet<T>(
            string commandText, CommandType commandType, CommandBehavior commandBehavior)
            where T : IDalBase, new();
        T ExecuteSingleGet<T>(
            string commandText, CommandType commandType, CommandBehavior commandBehavior,
            params IDbDataParameter[] parameters)
            where T : IDalBase, new();
        /// <summary>
        /// Takes an existing instance typed as IDalBase rather than T, along with an IDataReader.
        /// Only this first overload also takes a string-to-string mappings dictionary.
        /// </summary>
        void GetItemFromReader<T>(IDalBase instance, IDataReader reader, IDictionary<string, string> mappings)
            where T : IDalBase, new();
        void GetItemFromReader<T>(IDalBase instance, IDataReader reader)
            where T : IDalBase, new();
    }
}

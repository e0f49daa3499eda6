// Stand-in for Spring.NET, which the package registry does not serve. It holds only the types and
// members that this library calls: the transaction attribute (no run-time behaviour), the data-access
// exceptions, the ADO interfaces that the persistence template implements, and a small XML object
// context that creates, wires and hands out the objects described in an objects file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Spring.Transaction
{
    public enum TransactionPropagation { Required, Supports, Mandatory, RequiresNew, NotSupported, Never, Nested }

    internal class Placeholder { }
}

namespace Spring.Transaction.Interceptor
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, Inherited = true)]
    public class TransactionAttribute : Attribute
    {
        /// <summary>
        /// Each constructor drops its argument and nothing reads the attribute, so a marked method
        /// runs without a transaction here. In Spring.NET the attribute keeps the propagation and
        /// isolation level, and the transaction interceptor uses them to begin, join or roll back a
        /// transaction.
        /// </summary>
        public TransactionAttribute() { }
        public TransactionAttribute(Spring.Transaction.TransactionPropagation _propagation) { }
        public TransactionAttribute(IsolationLevel _isolationLevel) { }
        public Type[] NoRollbackFor { get; set; }
    }
}

namespace Spring.Transaction.Support { internal class Placeholder { } }
namespace Spring.Data.Core { internal class Placeholder { } }
namespace Spring.Data.Generic { internal class Placeholder { } }
namespace Spring.Objects { internal class Placeholder { } }
namespace Spring.Objects.Factory { internal class Placeholder { } }
namespace Spring.Validation { internal class Placeholder { } }
namespace Spring.Core.IO { internal class Placeholder { } }
namespace Spring.Core.TypeConversion { internal class Placeholder { } }

namespace Spring.Dao
{
    public class DataAccessException : Exception
    {
        public DataAccessException() { }
        public DataAccessException(string _message) : base(_message) { }
        public DataAccessException(string _message, Exception _inner) : base(_message, _inner) { }
    }

    public class IncorrectResultSizeDataAccessException : DataAccessException
    {
        public IncorrectResultSizeDataAccessException() { }
        public IncorrectResultSizeDataAccessException(string _message) : base(_message) { }
        public IncorrectResultSizeDataAccessException(string _message, Exception _inner) : base(_message, _inner) { }
    }

    public class EmptyResultDataAccessException : IncorrectResultSizeDataAccessException
    {
        public EmptyResultDataAccessException() { }
        public EmptyResultDataAccessException(string _message) : base(_message) { }
    }
}

namespace Spring.Data.Common
{
    public interface IDbProvider
    {
        string ConnectionString { get; set; }
        IDbConnection CreateConnection();
        IDbDataParameter CreateParameter();
    }

    public interface IDbParameters
    {
        int Count { get; }
        IDataParameter this[int _index] { get; }
        IDataParameter AddWithValue(string _name, object _value);
    }

    public class DbParameters : IDbParameters
    {
        private readonly IDbProvider provider;
        private readonly List<IDataParameter> parameters = new List<IDataParameter>();

        public DbParameters(IDbProvider _provider) { provider = _provider; }

        public int Count { get { return parameters.Count; } }

        public IDataParameter this[int _index] { get { return parameters[_index]; } }

        public IDataParameter AddWithValue(string _name, object _value)
        {
            IDataParameter parameter = provider.CreateParameter();
            parameter.ParameterName = _name;
            parameter.Value = _value ?? DBNull.Value;
            parameters.Add(parameter);
            return parameter;
        }
    }
}

namespace Spring.Data
{
    using Spring.Data.Common;

    public interface IAdoOperations
    {
        IDbParameters CreateDbParameters();
        DataTable DataTableCreateWithParams(CommandType _commandType, string _sql, IDbParameters _parameters);
        int ExecuteNonQuery(CommandType _commandType, string _sql, IDbParameters _parameters);
        object ExecuteScalar(CommandType _commandType, string _sql, IDbParameters _parameters);
    }

    public interface ICommonAdoOperations { }
}

namespace Spring.Context
{
    public interface IApplicationContext
    {
        object GetObject(string _name);
    }
}

namespace Spring.Context.Support
{
    using Spring.Context;

    /// <summary>
    /// Holds the application context; without one registered, it builds one from objects.xml in the
    /// application's base directory.
    /// </summary>
    public static class ContextRegistry
    {
        private static IApplicationContext context;

        public static IApplicationContext GetContext()
        {
            if (context == null)
            {
                // Spring.NET builds the registered context from the spring/context section of the
                // application configuration. This stub instead loads objects.xml from the base
                // directory, and the result of new is dropped because the constructor puts the
                // context in the registry itself.
                new XmlApplicationContext(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "objects.xml"));
            }
            return context;
        }

        public static void RegisterContext(IApplicationContext _context)
        {
            context = _context;
        }
    }

    /// <summary>
    /// Creates singletons from &lt;object id="" type=""&gt; elements. Properties, non-public ones too, are set from
    /// &lt;property name="" value=""|ref=""&gt; (or a nested list, dictionary or object); with
    /// default-autowire="byName" every writable property whose name matches an object id (first
    /// letter in any case) is given that object. Each object is cached before it is wired, so
    /// objects may refer to each other. An object with factory-object="" and factory-method="" is
    /// what that method of that object returns, unwired. &lt;constructor-arg value=""|ref=""/&gt;
    /// elements, in order, are the arguments of that method or of the public constructor with that
    /// many parameters.
    /// </summary>
    public class XmlApplicationContext : IApplicationContext
    {
        private readonly Dictionary<string, XmlElement> definitions = new Dictionary<string, XmlElement>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, object> singletons = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private bool autowireByName;

        public XmlApplicationContext(params string[] _objectFiles)
        {
            // Definitions are only read here, and each object is made on its first GetObject.
            // Spring.NET instead creates its non-lazy singletons when the context starts.
            foreach (string file in _objectFiles) Read(file);
            ContextRegistry.RegisterContext(this);
        }

        /// <summary>
        /// Reads the object definitions of one file; &lt;import resource=""/&gt; reads another file,
        /// named relative to this one.
        /// </summary>
        private void Read(string _file)
        {
            XmlDocument document = new XmlDocument();
            document.Load(_file);
            autowireByName |= document.DocumentElement.GetAttribute("default-autowire") == "byName";
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null) continue;
                if (element.LocalName == "object") definitions[element.GetAttribute("id")] = element;
                if (element.LocalName == "import") Read(Path.Combine(Path.GetDirectoryName(_file), element.GetAttribute("resource")));
            }
        }

        public object GetObject(string _name)
        {
            object instance;
            if (singletons.TryGetValue(_name, out instance)) return instance;
            XmlElement definition;
            // An unknown name throws ArgumentException in this stub, whereas Spring.NET throws
            // NoSuchObjectDefinitionException.
            if (!definitions.TryGetValue(_name, out definition)) throw new ArgumentException("No object named '" + _name + "' is defined");
            return Create(definition);
        }

        private object Create(XmlElement _definition)
        {
            List<XmlElement> arguments = new List<XmlElement>();
            foreach (XmlNode node in _definition.ChildNodes)
            {
                if (node is XmlElement && node.LocalName == "constructor-arg") arguments.Add((XmlElement)node);
            }
            if (_definition.HasAttribute("factory-method"))
            {
                object factory = GetObject(_definition.GetAttribute("factory-object"));
                MethodInfo method = Array.Find(factory.GetType().GetMethods(), _method => _method.Name == _definition.GetAttribute("factory-method") && _method.GetParameters().Length == arguments.Count);
                object product = method.Invoke(factory, Values(arguments, method.GetParameters()));
                singletons[_definition.GetAttribute("id")] = product;
                return product;
            }
            string typeName = _definition.GetAttribute("type");
            Type type = Type.GetType(typeName, true);
            object instance;
            if (arguments.Count == 0) instance = Activator.CreateInstance(type, true);
            else
            {
                ConstructorInfo constructor = Array.Find(type.GetConstructors(), _constructor => _constructor.GetParameters().Length == arguments.Count);
                instance = constructor.Invoke(Values(arguments, constructor.GetParameters()));
            }
            string id = _definition.GetAttribute("id");
            // Every object that has an id is cached and handed out again. A singleton="false"
            // attribute is not read, while Spring.NET makes a new object on each GetObject for
            // such a definition.
            if (id.Length > 0) singletons[id] = instance;

            HashSet<string> given = new HashSet<string>();
            foreach (XmlNode node in _definition.ChildNodes)
            {
                XmlElement property = node as XmlElement;
                if (property == null || property.LocalName != "property") continue;
                PropertyInfo info = type.GetProperty(property.GetAttribute("name"), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (info == null) throw new ArgumentException(typeName + " has no property " + property.GetAttribute("name"));
                info.SetValue(instance, ValueOf(property, info.PropertyType), null);
                given.Add(info.Name);
            }

            if (autowireByName && _definition.GetAttribute("autowire") != "no")
            {
                foreach (PropertyInfo info in type.GetProperties())
                {
                    if (!info.CanWrite || given.Contains(info.Name) || info.GetIndexParameters().Length > 0 || !definitions.ContainsKey(info.Name)) continue;
                    object candidate = GetObject(info.Name);
                    if (info.PropertyType.IsInstanceOfType(candidate)) info.SetValue(instance, candidate, null);
                }
            }
            return instance;
        }

        private object[] Values(List<XmlElement> _arguments, ParameterInfo[] _parameters)
        {
            object[] values = new object[_parameters.Length];
            for (int i = 0; i < values.Length; i++) values[i] = ValueOf(_arguments[i], _parameters[i].ParameterType);
            return values;
        }

        private object ValueOf(XmlElement _element, Type _type)
        {
            if (_element.HasAttribute("ref")) return GetObject(_element.GetAttribute("ref"));
            if (_element.HasAttribute("value")) return Convert(_element.GetAttribute("value"), _type);
            foreach (XmlNode node in _element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null) continue;
                switch (child.LocalName)
                {
                    case "value": return Convert(child.InnerText, _type);
                    case "ref": return GetObject(child.GetAttribute("object"));
                    case "object": return Create(child);
                    case "list": return List(child, _type);
                    case "dictionary": return Dictionary(child, _type);
                }
            }
            return null;
        }

        private object List(XmlElement _list, Type _type)
        {
            Type elementType = _type.IsArray ? _type.GetElementType()
                : _type.IsGenericType ? _type.GetGenericArguments()[0] : typeof(object);
            IList list = _type.IsInterface || _type.IsArray
                ? (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType))
                : (IList)Activator.CreateInstance(_type);
            foreach (XmlNode node in _list.ChildNodes)
            {
                XmlElement item = node as XmlElement;
                if (item == null) continue;
                XmlElement holder = _list.OwnerDocument.CreateElement("item");
                holder.AppendChild(item.CloneNode(true));
                list.Add(ValueOf(holder, elementType));
            }
            if (!_type.IsArray) return list;
            Array array = Array.CreateInstance(elementType, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        private object Dictionary(XmlElement _dictionary, Type _type)
        {
            Type[] arguments = _type.IsGenericType ? _type.GetGenericArguments() : new[] { typeof(object), typeof(object) };
            IDictionary dictionary = _type.IsInterface
                ? (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(arguments))
                : (IDictionary)Activator.CreateInstance(_type);
            foreach (XmlNode node in _dictionary.ChildNodes)
            {
                XmlElement entry = node as XmlElement;
                if (entry == null || entry.LocalName != "entry") continue;
                dictionary.Add(Convert(entry.GetAttribute("key"), arguments[0]), ValueOf(entry, arguments[1]));
            }
            return dictionary;
        }

        private static object Convert(string _text, Type _type)
        {
            if (_type.IsEnum) return Enum.Parse(_type, _text);
            if (_type == typeof(object)) return _text;
            if (_type == typeof(Type)) return Type.GetType(_text, true);
            Type underlying = Nullable.GetUnderlyingType(_type) ?? _type;
            return System.Convert.ChangeType(_text, underlying, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

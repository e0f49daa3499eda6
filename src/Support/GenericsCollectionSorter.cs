using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.UI.WebControls;

namespace CalsaVel.Support
{
  /// <summary>
  /// Sorts by a property path such as Blog.Title, comparing values as strings without case.
  /// </summary>
  public static class GenericsCollectionSorter <T>
  {
    public static IList<T> GetSortedList(IList<T> _collection, SortDirection _sortDirection, String _sortExpression)
    {
      // Values are compared as text, so 10 sorts before 9; a null value sorts as empty text.
      IOrderedEnumerable<T> orderResult = _sortDirection == SortDirection.Ascending
                                           ? _collection.OrderBy(_resultSet => Convert.ToString(GetPropertyValue(_resultSet, _sortExpression)), new CaseInsensitiveStringComparer())
                                           : _collection.OrderByDescending(_resultSet => Convert.ToString(GetPropertyValue(_resultSet, _sortExpression)), new CaseInsensitiveStringComparer());
      return orderResult.ToList();
    }

    private static object GetPropertyValue(object _obj, string _name)
    {
      //Our return value
      object returnValue = null;

      //NULL does not have any property
      if(_obj != null)
      {
        //Check to see if we have a complex sort parameter like Blog.Title
        if(_name.Contains("."))
        {
          string[] nameSpaces = _name.Split('.');
          string firstPartOfName = nameSpaces[0];
          // Example: Blog.Title gives first part Blog and rest Title.
          string rest = _name.Remove(0, firstPartOfName.Length + 1);

          //Get a reference to the FIRST nested type e.g. 'Blog' type
          Type type = _obj.GetType();
          // An unknown property name gives null here and throws on GetValue.
          PropertyInfo propInfo = type.GetProperty(firstPartOfName);

          //Get a reference to the first nested object e.g. Blog Entity
          object firstNestedObject = propInfo.GetValue(_obj, null);

          //Now call GetPropertyValue again with the nested object and
          //the remaining part of the object name e.g. Title.
          returnValue = GetPropertyValue(firstNestedObject, rest);
        }
        else
        {
          //No complex name try to find reference via reflection
          Type type = _obj.GetType();
          PropertyInfo propInfo = type.GetProperty(_name);
          returnValue = propInfo.GetValue(_obj, null);
        }
      }
      return returnValue;
    }
  }
}

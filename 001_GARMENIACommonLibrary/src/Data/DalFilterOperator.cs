/*
 * Comparison operators for data-layer filters, from equality to pattern matching.
 */
namespace GARMENIA.CommonLibrary.Data
{
  public enum DalFilterOperator
  {
    Equal,
    NotEqual,
    LessThan,
    LessThanOrEqual,
    GreaterThan,
    GreaterThanOrEqual,
    Like
  }
}

namespace Csv
{
}

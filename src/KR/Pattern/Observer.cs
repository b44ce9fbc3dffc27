namespace KR.Pattern.Observer
{
}

namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddSystemCurrenciesToModel : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddSystemCurrenciesToModel));
        
        string IMigrationMetadata.Id
        {
            get { return "201902190326573_AddSystemCurrenciesToModel"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.SystemCurrencies",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Code = c.String(maxLength: 255),
                        Country = c.String(maxLength: 255),
                        Currency = c.String(maxLength: 255),
                        Symbol = c.String(maxLength: 10),
                    })
                .PrimaryKey(t => t.Id);
            
            Sql(@"IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'AFN') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'AFN', N'Afghanistan', N'Afghan Afghani', N'؋') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'ALL') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'ALL', N'Albania', N'Albanian Lek', N'Lekë') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'DZD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'DZD', N'Algeria', N'Algerian Dinar', N'د.ج.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'ARS') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'ARS', N'Argentina', N'Argentine Peso', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'AMD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'AMD', N'Armenia', N'Armenian Dram', N'֏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'AUD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'AUD', N'Australia', N'Australian Dollar', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'AZN') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'AZN', N'Azerbaijan', N'Azerbaijani Manat', N'₼') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'BHD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'BHD', N'Bahrain', N'Bahraini Dinar', N'د.ب.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'BDT') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'BDT', N'Bangladesh', N'Bangladeshi Taka', N'৳') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'BYN') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'BYN', N'Belarus', N'Belarusian Ruble', N'Br') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'BZD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'BZD', N'Belize', N'Belize Dollar', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'BTN') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'BTN', N'Bhutan', N'Bhutanese Ngultrum', N'Nu.') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'BOB') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'BOB', N'Bolivia', N'Bolivian Boliviano', N'Bs') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'BAM') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'BAM', N'Bosnia and Herzegovina', N'Bosnia-Herzegovina Convertible Mark', N'КМ') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'BWP') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'BWP', N'Botswana', N'Botswanan Pula', N'P') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'BRL') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'BRL', N'Brazil', N'Brazilian Real', N'R$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'BND') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'BND', N'Brunei', N'Brunei Dollar', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'BGN') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'BGN', N'Bulgaria', N'Bulgarian Lev', N'лв.') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'KHR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'KHR', N'Cambodia', N'Cambodian Riel', N'៛') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'XAF') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'XAF', N'Cameroon', N'Central African CFA Franc', N'FCFA') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'CAD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'CAD', N'Canada', N'Canadian Dollar', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'XCD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'XCD', N'Caribbean', N'East Caribbean Dollar', N'EC$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'CLP') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'CLP', N'Chile', N'Chilean Peso', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'CNY') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'CNY', N'China', N'Chinese Yuan', N'¥') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'COP') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'COP', N'Colombia', N'Colombian Peso', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'CDF') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'CDF', N'Congo (DRC)', N'Congolese Franc', N'FC') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'CRC') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'CRC', N'Costa Rica', N'Costa Rican Colón', N'₡') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'HRK') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'HRK', N'Croatia', N'Croatian Kuna', N'kn') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'CUP') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'CUP', N'Cuba', N'Cuban Peso', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'CZK') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'CZK', N'Czechia', N'Czech Koruna', N'Kč') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'DKK') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'DKK', N'Denmark', N'Danish Krone', N'kr.') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'DJF') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'DJF', N'Djibouti', N'Djiboutian Franc', N'Fdj') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'DOP') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'DOP', N'Dominican Republic', N'Dominican Peso', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'EGP') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'EGP', N'Egypt', N'Egyptian Pound', N'ج.م.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'ERN') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'ERN', N'Eritrea', N'Eritrean Nakfa', N'Nfk') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'ETB') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'ETB', N'Ethiopia', N'Ethiopian Birr', N'ብር') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'EUR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'EUR', N'France', N'Euro', N'€') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'GEL') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'GEL', N'Georgia', N'Georgian Lari', N'₾') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'GTQ') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'GTQ', N'Guatemala', N'Guatemalan Quetzal', N'Q') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'HTG') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'HTG', N'Haiti', N'Haitian Gourde', N'G') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'HNL') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'HNL', N'Honduras', N'Honduran Lempira', N'L') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'HKD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'HKD', N'Hong Kong SAR', N'Hong Kong Dollar', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'HUF') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'HUF', N'Hungary', N'Hungarian Forint', N'Ft') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'ISK') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'ISK', N'Iceland', N'Icelandic Króna', N'kr') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'INR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'INR', N'India', N'Indian Rupee', N'₹') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'IDR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'IDR', N'Indonesia', N'Indonesian Rupiah', N'Rp') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'IRR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'IRR', N'Iran', N'Iranian Rial', N'ريال') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'IQD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'IQD', N'Iraq', N'Iraqi Dinar', N'د.ع.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'ILS') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'ILS', N'Israel', N'Israeli New Shekel', N'₪') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'JMD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'JMD', N'Jamaica', N'Jamaican Dollar', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'JPY') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'JPY', N'Japan', N'Japanese Yen', N'¥') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'JOD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'JOD', N'Jordan', N'Jordanian Dinar', N'د.ا.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'KZT') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'KZT', N'Kazakhstan', N'Kazakhstani Tenge', N'₸') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'KES') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'KES', N'Kenya', N'Kenyan Shilling', N'Ksh') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'KRW') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'KRW', N'Korea', N'South Korean Won', N'₩') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'KWD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'KWD', N'Kuwait', N'Kuwaiti Dinar', N'د.ك.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'KGS') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'KGS', N'Kyrgyzstan', N'Kyrgystani Som', N'сом') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'LAK') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'LAK', N'Laos', N'Laotian Kip', N'₭') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'XDR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'XDR', N'Latin America', N'Special Drawing Rights', N'XDR') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'LBP') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'LBP', N'Lebanon', N'Lebanese Pound', N'ل.ل.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'LYD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'LYD', N'Libya', N'Libyan Dinar', N'د.ل.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'MOP') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'MOP', N'Macao SAR', N'Macanese Pataca', N'MOP') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'MKD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'MKD', N'Macedonia, FYRO', N'Macedonian Denar', N'ден') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'MYR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'MYR', N'Malaysia', N'Malaysian Ringgit', N'RM') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'MVR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'MVR', N'Maldives', N'Maldivian Rufiyaa', N'ރ.') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'MXN') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'MXN', N'Mexico', N'Mexican Peso', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'MDL') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'MDL', N'Moldova', N'Moldovan Leu', N'L') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'MNT') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'MNT', N'Mongolia', N'Mongolian Tugrik', N'₮') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'MAD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'MAD', N'Morocco', N'Moroccan Dirham', N'د.م.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'MMK') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'MMK', N'Myanmar', N'Myanmar Kyat', N'K') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'NPR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'NPR', N'Nepal', N'Nepalese Rupee', N'रु') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'NZD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'NZD', N'New Zealand', N'New Zealand Dollar', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'NIO') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'NIO', N'Nicaragua', N'Nicaraguan Córdoba', N'C$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'NGN') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'NGN', N'Nigeria', N'Nigerian Naira', N'₦') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'NOK') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'NOK', N'Norway', N'Norwegian Krone', N'kr') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'OMR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'OMR', N'Oman', N'Omani Rial', N'ر.ع.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'PKR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'PKR', N'Pakistan', N'Pakistani Rupee', N'Rs') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'PAB') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'PAB', N'Panama', N'Panamanian Balboa', N'B/.') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'PYG') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'PYG', N'Paraguay', N'Paraguayan Guarani', N'₲') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'PEN') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'PEN', N'Peru', N'Peruvian Sol', N'S/') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'PHP') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'PHP', N'Philippines', N'Philippine Piso', N'₱') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'PLN') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'PLN', N'Poland', N'Polish Zloty', N'zł') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'QAR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'QAR', N'Qatar', N'Qatari Rial', N'ر.ق.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'RON') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'RON', N'Romania', N'Romanian Leu', N'lei') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'RUB') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'RUB', N'Russia', N'Russian Ruble', N'₽') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'RWF') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'RWF', N'Rwanda', N'Rwandan Franc', N'RF') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'SAR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'SAR', N'Saudi Arabia', N'Saudi Riyal', N'ر.س.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'XOF') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'XOF', N'Senegal', N'West African CFA Franc', N'CFA') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'RSD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'RSD', N'Serbia', N'Serbian Dinar', N'дин.') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'SGD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'SGD', N'Singapore', N'Singapore Dollar', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'SOS') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'SOS', N'Somalia', N'Somali Shilling', N'S') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'ZAR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'ZAR', N'South Africa', N'South African Rand', N'R') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'LKR') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'LKR', N'Sri Lanka', N'Sri Lankan Rupee', N'රු.') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'SEK') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'SEK', N'Sweden', N'Swedish Krona', N'kr') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'CHF') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'CHF', N'Switzerland', N'Swiss Franc', N'CHF') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'SYP') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'SYP', N'Syria', N'Syrian Pound', N'ل.س.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'TWD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'TWD', N'Taiwan', N'New Taiwan Dollar', N'NT$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'TJS') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'TJS', N'Tajikistan', N'Tajikistani Somoni', N'смн') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'THB') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'THB', N'Thailand', N'Thai Baht', N'฿') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'TTD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'TTD', N'Trinidad and Tobago', N'Trinidad and Tobago Dollar', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'TND') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'TND', N'Tunisia', N'Tunisian Dinar', N'د.ت.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'TRY') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'TRY', N'Turkey', N'Turkish Lira', N'₺') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'TMT') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'TMT', N'Turkmenistan', N'Turkmenistani Manat', N'm.') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'UAH') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'UAH', N'Ukraine', N'Ukrainian Hryvnia', N'₴') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'AED') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'AED', N'United Arab Emirates', N'United Arab Emirates Dirham', N'د.إ.‏') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'GBP') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'GBP', N'United Kingdom', N'British Pound', N'£') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'USD') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'USD', N'United States', N'US Dollar', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'UYU') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'UYU', N'Uruguay', N'Uruguayan Peso', N'$') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'UZS') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'UZS', N'Uzbekistan', N'Uzbekistani Som', N'сўм') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'VES') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'VES', N'Venezuela', N'Venezuelan Bolívar', N'Bs.S') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'VND') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'VND', N'Vietnam', N'Vietnamese Dong', N'₫') END
                IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'YER') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'YER', N'Yemen', N'Yemeni Rial', N'ر.ي.‏') END");
        }
        
        public override void Down()
        {
            DropTable("dbo.SystemCurrencies");
        }
    }
}

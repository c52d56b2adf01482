DROP VIEW IF EXISTS customer_view;
DROP TABLE IF EXISTS basket;
DROP TABLE IF EXISTS customer;
CREATE TABLE customer (id INT AUTO_INCREMENT PRIMARY KEY, email VARCHAR(100) NOT NULL,
  name VARCHAR(50) DEFAULT 'anon' COMMENT 'full name', active TINYINT(1) NOT NULL DEFAULT 1,
  CONSTRAINT uq_customer_email UNIQUE (email));
CREATE TABLE basket (id INT PRIMARY KEY, customer_id INT NOT NULL, amount DECIMAL(10,2), note VARCHAR(20),
  CONSTRAINT fk_basket_customer FOREIGN KEY (customer_id) REFERENCES customer (id));
CREATE VIEW customer_view AS SELECT id, email FROM customer;
